/*
 * Forwards damage from one body-part collider to the TargetHealth found under target, scaled by
 * the part's factor, which Start reads from config for head and body parts. When this damage kills
 * the target, a damage popup is shown for this part.
 */
using UnityEngine;

public class TargetColliderReceiver : MonoBehaviour
{
    public GameObject target;

    public GlobalConfig.BodyOrgan organ;

    [HideInInspector]
    public TargetHealth health;

    public float damageFactor = 1;

    void Start()
    {
        health = target.GetComponentInChildren<TargetHealth>();

        if (organ == GlobalConfig.BodyOrgan.Head)
        {
            damageFactor = PrefabSingleton<GlobalConfig>.Instance.damageFactor.head;
        }
        else if (organ == GlobalConfig.BodyOrgan.Body)
        {
            damageFactor = PrefabSingleton<GlobalConfig>.Instance.damageFactor.body;
        }
    }

    void Update()
    {

    }
    public virtual void Damage(int damage, HitParam parm)
    {
        bool hasDeaded = health.IsDead();

        // Scaled damage is truncated, so 3 × 1.5 = 4.5 becomes 4.
        health.Damage((int)(damage * damageFactor), parm);

        if (!hasDeaded && health.IsDead())
        {
            SingletonMonoBehaviour<UIManager>.Instance.PopEnemyDamage(transform, organ);
        }
    }

    public bool IsDead
    {
        get
        {
            return health.IsDead();
        }
    }
}
