/*
 * Gives the particle renderer its own copy of its mesh and, before each camera renders it, rotates
 * the copy's vertices to face that camera. The object's own rotation is undone so the mesh ends up
 * oriented to the camera in world space.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] rvertices;

    void Awake()
    {
        // Instantiating gives this renderer a separate mesh, so rewriting its vertices leaves the
        // shared asset unchanged.
        mesh = (Mesh)Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
        GetComponent<ParticleSystemRenderer>().mesh = mesh;

        // The unrotated positions are kept, so each frame rotates from them rather than from the
        // last rotated set.
        vertices = new Vector3[mesh.vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = mesh.vertices[i];
        }
        rvertices = new Vector3[vertices.Length];
    }

    void OnWillRenderObject()
    {
        if (mesh == null || Camera.current == null)
            return;

        Quaternion cameraRotation = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        Quaternion inverseRotation = Quaternion.Inverse(transform.rotation);

        for (int i = 0; i < rvertices.Length; i++)
        {
            rvertices[i] = cameraRotation * vertices[i];
            rvertices[i] = inverseRotation * rvertices[i];
        }

        mesh.vertices = rvertices;
    }
}
