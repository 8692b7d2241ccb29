using UnityEngine;

/// <summary>
/// What a hit carries to a Health: the ray hit, and whether the player's gun fired it.
/// </summary>
public class HitParam
{
    public RaycastHit hit;

    public bool isFromPlayer;

    public HitParam()
    {
    }

    /// <summary>
    /// A ray hit comes from the player's shot.
    /// </summary>
    public HitParam(RaycastHit hit)
    {
        this.hit = hit;
        isFromPlayer = true;
    }
}
