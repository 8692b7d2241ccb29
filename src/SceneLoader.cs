using UnityEngine;

/// <summary>
/// Scene set-up helpers.
/// </summary>
public static class SceneLoader
{
    /// <summary>
    /// Gives every mesh under root that has no collider a MeshCollider, so shots can hit it.
    /// </summary>
    public static void AddMeshCollider(Transform root)
    {
        foreach (MeshFilter filter in root.GetComponentsInChildren<MeshFilter>(true))
        {
            if (filter.collider == null)
            {
                filter.gameObject.AddComponent<MeshCollider>();
            }
        }
    }
}
