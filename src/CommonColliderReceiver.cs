using UnityEngine;

/// <summary>
/// A collider of a unit that passes the hits it takes to the unit's health.
/// </summary>
public class CommonColliderReceiver : MonoBehaviour
{
    public Health health;

    public virtual void Damage(int damage, HitParam parm)
    {
        health.Damage(damage, parm);
    }
}
