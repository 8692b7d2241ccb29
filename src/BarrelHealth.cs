using UnityEngine;

/// <summary>
/// An explosive barrel: the shot that ends it blows it up, killing the enemies within the grenade
/// radius.
/// </summary>
public class BarrelHealth : Health
{
    public float explodeDuration = 5f;

    void Start()
    {
        // One shot is enough unless the level gives it more.
        if (!isHealthSetted)
        {
            CurrentHealth = totalHealth = 1;
        }
    }

    protected override void DeadExec(HitParam parm)
    {
        base.DeadExec(parm);

        GameObject effect = GameObjectHelper.Initiate("Texiao/paodan_explosion", explodeDuration);
        effect.transform.position = transform.position;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot(SoundURI.fx_barrelExplode);

        foreach (Collider c in Physics.OverlapSphere(transform.position, PrefabSingleton<GlobalConfig>.Instance.GrenadeRadius))
        {
            EnemyColliderReceiver recv = c.GetComponent<EnemyColliderReceiver>();
            if (recv != null)
            {
                recv.ExplodeDamage();
            }
        }

        gameObject.SetActiveRecursively(false);
    }
}
