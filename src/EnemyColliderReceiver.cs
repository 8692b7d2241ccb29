using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// 接收身体部位的伤害
/// </summary>
public class EnemyColliderReceiver : MonoBehaviour
{
    /// <summary>
    /// 受击的敌人
    /// </summary>
    public GameObject enemy;

    /// <summary>
    /// 是第几个受击区域
    /// </summary>
    public GlobalConfig.BodyOrgan organ;

    private EnemyHealth enemyHealth;
    [HideInInspector]
    public CharactorEventAI eventAI;

    void Start()
    {
        // Cached once from the enemy object. If either component is missing, the field stays null.
        enemyHealth = enemy.GetComponent<EnemyHealth>();
        eventAI = enemy.GetComponent<CharactorEventAI>();
    }

    void Update()
    {

    }

    /// <summary>
    /// 伤害值
    /// </summary>
    /// <param name="damage"></param>
    public void Damage(int damage, HitParam parm)
    {
        // No health component means the hit is ignored.
        if (enemyHealth == null)
        {
            return;
        }
        var wasDead = enemyHealth.IsDead();
        // Damage is scaled per organ, then truncated toward zero. For example, 25 × 0.5 = 12.5
        // gives 12.
        enemyHealth.Damage((int)(damage * PrefabSingleton<GlobalConfig>.Instance.damageFactor.GetFactor(this.organ)),parm);
        // && binds tighter than ||, so the popup shows for the killing hit or for any head hit,
        // even on a dead enemy.
        if (!wasDead && enemyHealth.IsDead() || organ == GlobalConfig.BodyOrgan.Head)
        {
            SingletonMonoBehaviour<UIManager>.Instance.PopEnemyDamage(transform, organ);
        }

    }

    public void ExplodeDamage()
    {
        // A dead enemy gets no second text or damage; as in Damage, no health component means the
        // blast is ignored.
        if (enemyHealth == null || enemyHealth.IsDead())
        {
            return;
        }
        SingletonMonoBehaviour<UIManager>.Instance.PopText(this.transform, "EXPLOSIVE KILL", Color.red);
        // A flat 1000 with no organ scaling and no hit parameters.
        enemyHealth.Damage(1000, null);
    }

    /// <summary>
    /// 是否是必须要杀的目标
    /// </summary>
    /// <returns></returns>
    public bool IsMustKill()
    {
        return enemyHealth.IsMustKill();
    }

    public bool IsDead()
    {
        return enemyHealth.IsDead();
    }



    public bool IsKillTarget()
    {
        // False when the enemy has no CharactorEventAI.
        return eventAI != null && eventAI.IsMissionTarget();
    }

    public void IdentifyTarget()
    {
        eventAI.SetRoleWarn();
    }



}
