/*
 * Controls an RPG enemy. Aim plays the aim pose, a glow effect and an alert sound and shows a
 * warning sprite. Attack fires at once unless a hit has put the enemy in reset mode; in that mode
 * Update fires once RPGResetTime has passed. Each firing launches a rocket and a coroutine that,
 * after rpgFlyTime, sets isDead and plays the player's death animation if the mission is still
 * undecided.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity;
using Assets.Scripts.LevelEditor;

public class RPGAI : SoldierAI
{
    /// <summary>
    /// Shared with RPGWeapon, which tweens the rocket over the same time, so the player's death
    /// follows the rocket's flight.
    /// </summary>
    public static float rpgFlyTime = 1;

    GameObject warn;
    GameObject shine;
    bool isAim = false;

    bool isReset;
    float resetTime;

    void GenWarn()
    {
        // The warning is created once and reused on later calls.
        if (warn != null) return;
        warn = GameObjectHelper.Initiate("UIPanel/identify/danger_warn");
        SingletonMonoBehaviour<WorldObjectUIManager>.Instance.Add(gameObject, warn, new Vector2(0, 2.2f));
        warn.active = false;
        UISprite sprite = warn.GetComponent<UISprite>();
        Color color = sprite.color;
        color.a = 0.7f;
        sprite.color = color;
    }

    void Shine()
    {
        shine = GameObjectHelper.Initiate("Texiao/EnemyShine_Enemy");
        shine.transform.parent = transform;
        shine.transform.localPosition = new Vector3(0, 0.8f, 0);
    }

    public override void Dead()
    {
        base.Dead();
        isReset = false;
        if (warn != null)
        {
            warn.active = false;
        }
        if (shine != null)
        {
            shine.active = false;
        }
    }

    void Update()
    {
        if (IsAttack())
        {
            transform.LookAt(SingletonMonoBehaviour<GlobalReference>.Instance.player.transform);
        }
        // After ResetAttack zeroes this timer, a shot fires once it reaches RPGResetTime, e.g. 3 s
        // after the last hit if that setting is 3; firing zeroes it again.
        resetTime += Time.deltaTime;
        if (!isDead && isReset && resetTime >= PrefabSingleton<GlobalConfig>.Instance.RPGResetTime)
        {
            resetTime = 0;
            DoAttack();
        }
    }

    public override void Delay(BfEvent ent)
    {

    }

    public override void Aim(BfEvent ent)
    {
        base.Aim(ent);
        RotateToTarget();
        roleAnimMachine.StandAim();
        Shine();
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_female_rpgAlert);
        isAim = true;
        GenWarn();
        warn.active = true;
    }

    public void ResetAttack()
    {
        isReset = true;
        resetTime = 0;
    }

    /// <summary>
    /// 开火
    /// </summary>
    /// <param name="ent"></param>
    public override void Attack(BfEvent ent)
    {
        base.Attack(ent);
        // In reset mode the Update timer, not the attack event, decides when to fire.
        if (!isReset)
        {
            DoAttack();
        }
    }

    void DoAttack()
    {
        roleAnimMachine.Shoot();
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_female_rpgFire);
        weapon.Shoot(GetAttackTarget());
        isAttack = false;
        SingletonScript<Handler>.Instance.StartCoroutineWrapper(FailureC());
    }

    IEnumerator FailureC()
    {
        yield return new WaitForSeconds(rpgFlyTime);
        // Setting isDead also stops Update from firing again.
        isDead = true;
        if (!SingletonMonoBehaviour<LevelMissionManager>.Instance.IsSucceed() && !SingletonMonoBehaviour<LevelMissionManager>.Instance.IsFail())
        {
            PlayerHealth.Instance.DeadAnimation();
        }
    }
}
