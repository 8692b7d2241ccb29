/*
 * Drives an enemy soldier through level events. Each event handler first calls the base class,
 * then sets the animation and NavMeshAgent movement. Update fires shots at a random interval while
 * an attack or a move-and-shoot state is active. Init, called from Start, caches the agent,
 * animation controller, weapon, renderers and the player's PlayerHealth, which the handlers and
 * Shot use later. Shot plays a sound, turns toward the target, fires the weapon and applies damage
 * when a hit roll succeeds. Hit chance is scaled by config, joystick input and distance to the
 * player. Being hit freezes the agent briefly through a counting coroutine, which restores the
 * saved motion once all overlapping hits have expired.
 */
using UnityEngine;
using Assets.Scripts.LevelEditor;
using System.Collections;
using Game;

/// <summary>
/// Base class for soldier AI
/// </summary>
public class SoldierAI : CharactorEventAI
{

    /// <summary>
    /// Role animation machine for SoldierAI
    /// </summary>
    protected CharacterAnimationController roleAnimMachine;

    /// <summary>
    /// NavMeshAgent speed used by Walk and WalkAndAttack. It is halved in easy mode, so 1.7 becomes
    /// 0.85.
    /// </summary>
    public float walkSpeed = 1.7f;

    /// <summary>
    /// Agent speed used by Run and RunAndAttack. It is halved in easy mode, so 3.0 becomes 1.5.
    /// </summary>
    public float runSpeed = 3.0f;

    /// <summary>
    /// Start point of the line cast in IsShootable. It must be assigned for hostile entities that
    /// have level data, because IsShootable reads its transform.
    /// </summary>
    public Transform lineCastTest;

    private GameObject player;

    protected PlayerHealth playerHealth;

    /// <summary>
    /// XZ-plane copy of the latest move target, written by Walk and Run. The x field holds world X
    /// and the y field holds world Z.
    /// </summary>
    private Vector2 destination;

    /// <summary>
    /// Seconds since the last shot, advanced every frame in Update and compared against
    /// eventGapTime.
    /// </summary>
    float timeAcc;

    /// <summary>
    /// Shot sound names; Shot picks one uniformly at random for each shot.
    /// </summary>
    private string[] fxEnemyShot = new[] {
        "fx_enemyAssault_1",
        "fx_enemyAssault_2",
        "fx_enemyAssault_3"
    };
    protected EnemyWeapon weapon;

    private NavMeshAgent agent;

    /// <summary>
    /// True between a RunAndAttack or WalkAndAttack and its matching end. While set, Update shoots
    /// and keeps turning toward the target as the soldier moves, and Shot skips the standing shoot
    /// animation.
    /// </summary>
    private bool isRunAndShoot;

    protected Renderer[] renders;

    /// <summary>
    /// Agent velocity saved by HittedC when the first overlapping hit freezes the agent, and
    /// restored when the last one ends.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    /// <summary>
    /// Seconds between shots. It is redrawn from the configured min/max range after every shot.
    /// </summary>
    private float eventGapTime = 1f;

    /// <summary>
    /// Write-only. Assigning it also caches PlayerHealth, so the assigned object must not be null.
    /// </summary>
    public GameObject Player
    {
        set
        {
            player = value;
            playerHealth = player.GetComponent<PlayerHealth>();
        }
    }

    void Start()
    {
        Init();
    }

    /**
     * AI initializing, included the assignments for all components like weapon and role animation machine
     */
    protected virtual void Init()
    {
        agent = GetComponent<NavMeshAgent>();
        roleAnimMachine = GetComponent<CharacterAnimationController>();
        weapon = GetComponentInChildren<EnemyWeapon>();

        // Draws the first gap between shots from the configured range; Update draws a new one
        // after each shot.
        eventGapTime = Random.RandomRange(PrefabSingleton<GlobalConfig>.Instance.minEnemyAttackGapSec,
            PrefabSingleton<GlobalConfig>.Instance.maxEnemyAttackGapSec);

        Player = GlobalReference.Instance.player;

        renders = GetComponentsInChildren<Renderer>();
    }

    public override void SetLevelEntity(JsonLevelEntity entityJson, BfEvent firstEvent)
    {
        base.SetLevelEntity(entityJson, firstEvent);
        // An hp of 0 in the level data keeps the total health already set on the Health component.
        if (entityJson.hp != 0)
        {
            GetComponent<Health>().TotalHealth = entityJson.hp;
        }
    }

    public override void Walk(BfEvent ent)
    {
        base.Walk(ent);

        if (roleAnimMachine != null)
        {
            roleAnimMachine.Walk();
        }

        if (agent != null)
        {
            // The agent is re-enabled here because WalkEnd, TransformTo and Dead turn it off.
            agent.enabled = true;
            agent.speed = walkSpeed;
            if (jalriNor.Unity.SingletonScript<LevelLoader>.Instance.IsEasyMode)
            {
                agent.speed /= 2;
            }
            agent.SetDestination(ent.moveTarget.position);
            destination.x = ent.moveTarget.position.x;
            destination.y = ent.moveTarget.position.z;
        }
    }

    public override void TransformTo(BfEvent ent)
    {
        base.TransformTo(ent);
        // Disabling the agent first means the direct position assignment below is not overridden
        // by the agent's navigation.
        agent.enabled = false;
        transform.position = ent.moveTarget.position;
    }

    public override void Run(BfEvent ent)
    {
        base.Run(ent);
        roleAnimMachine.Run();
        if (agent != null)
        {
            agent.enabled = true;
            agent.speed = runSpeed;
            if (jalriNor.Unity.SingletonScript<LevelLoader>.Instance.IsEasyMode)
            {
                agent.speed /= 2;
            }
            agent.SetDestination(ent.moveTarget.position);

            destination.x = ent.moveTarget.position.x;
            destination.y = ent.moveTarget.position.z;
        }
    }

    public override void ContinueMove()
    {
        base.ContinueMove();

        // Resume is only called on an enabled agent; a disabled one stays as it is.
        if (agent.enabled)
        {
            agent.Resume();
        }
    }
    public override void Crouch(BfEvent ent)
    {
        base.Crouch(ent);
        roleAnimMachine.CrouchAim();

        RotateToTarget();
    }
    public override void CrouchHide(BfEvent ent)
    {
        base.CrouchHide(ent);
        roleAnimMachine.HideCrouch();
    }
    public override void Stand(BfEvent ent)
    {
        base.Stand(ent);
        roleAnimMachine.StandAim();
    }
    public override void RunAndAttack(BfEvent ent)
    {
        // Rotates first, then reuses Run to set speed and destination. RunAndShoot must come after
        // Run because Run starts the plain run animation, which RunAndShoot then replaces.
        base.RunAndAttack(ent);
        RotateToTarget();
        Run(ent);
        roleAnimMachine.RunAndShoot();
        isRunAndShoot = true;
        // Makes the first shot fire on the next Update instead of waiting a full gap, unless the
        // configured gap exceeds 100 seconds.
        timeAcc = 100;
    }

    public override void RunAndAttackEnd(BfEvent ent)
    {
        isRunAndShoot = false;
        base.RunAndAttackEnd(ent);
        roleAnimMachine.RunAndAttackEnd();
        roleAnimMachine.Idle();
        // Hands rotation control back to the agent once shooting on the move ends.
        agent.updateRotation = true;
    }
    
    public override void WalkAndAttack(BfEvent ent)
    {
        base.WalkAndAttack(ent);
        RotateToTarget();
        Walk(ent);
        roleAnimMachine.WalkAndAttack();
        isRunAndShoot = true;
        timeAcc = 100;
    }
    
    public override void WalkAndAttackEnd(BfEvent ent)
    {
        // Only clears the shooting flag. Unlike RunAndAttackEnd, no animation or rotation is reset
        // here.
        isRunAndShoot = false;
        base.WalkAndAttackEnd(ent);
    }

    public override void Attack(BfEvent ent)
    {
        base.Attack(ent);
        roleAnimMachine.Aim();
    }

    public override void WalkEnd()
    {
        base.WalkEnd();
        if (agent != null)
        {
            agent.enabled = false;
        }
    }

    /// <summary>
    /// Number of HittedC coroutines currently pausing the agent. The agent is frozen when this goes
    /// from 0 to 1 and restored when it returns to 0.
    /// </summary>
    public int hitting = 0;

    /// <summary>
    /// Agent speed saved on the first overlapping hit and restored by HittedC.
    /// </summary>
    float speed;

    /// <summary>
    /// Agent acceleration saved on the first overlapping hit and restored by HittedC.
    /// </summary>
    float acc;

    public override void Hitted()
    {
        base.Hitted();
        // Each hit starts its own pause coroutine; overlapping pauses are reconciled through the
        // hitting counter.
        StartCoroutine(HittedC());

    }

    public override void Delay(BfEvent ent)
    {
        base.Delay(ent);
    }

    public override void Idle(BfEvent ent)
    {
        base.Idle(ent);
        // A dead soldier keeps its current animation instead of switching to idle.
        if (!isDead)
        {
            roleAnimMachine.Idle();
        }
    }

    IEnumerator HittedC()
    {
        // Motion is saved and zeroed only on the first of overlapping hits. A later hit would
        // otherwise save the values that are already zeroed.
        if (agent != null && hitting == 0)
        {
            speed = agent.speed;
            acc = agent.acceleration;
            velocity = agent.velocity;
            agent.speed = 0;
            agent.acceleration = 0;
            agent.velocity = Vector3.zero;
            if (agent.enabled)
            {
                agent.Stop();
            }
        }

        hitting++;

        float pauseTime = 0.4f;
        // A hit landing while another pause is running waits 0.6 s instead of 0.4 s. For example,
        // with hits at t=0 and t=0.2, the first ends at 0.4 with hitting back at 1, and the second
        // ends at 0.8 and restores the agent.
        if (hitting > 1)
        {
            pauseTime *= 1.5f;
        }
        yield return new WaitForSeconds(pauseTime);
        hitting--;
        if (agent != null && hitting == 0)
        {
            agent.speed = speed;
            agent.acceleration = acc;
            agent.velocity = velocity;
            if (agent.enabled)
            {
                agent.Resume();
            }
        }
    }

    public override void Dead()
    {
        base.Dead();

        // Turns off navigation so the dead soldier no longer moves along its path.
        agent.enabled = false;

        weapon.DropWeapon();

        UIManager.Instance.StopLabelScan();
    }

    public override bool IsGetDestination()
    {

        // Compares the position with the agent's own destination on the XZ plane, ignoring height.
        // Arrival means closer than 0.01 units.
        Vector2 me = new Vector2(transform.position.x, transform.position.z);
        Vector2 destination2 = new Vector2(agent.destination.x, agent.destination.z);
        float distance = Vector2.Distance(me, destination2);

        return agent != null && distance < 0.01f;
    }

    void Update()
    {
        timeAcc += Time.deltaTime;

        // Shots happen only during a move-and-shoot or while the base class reports an attack, at
        // most once per eventGapTime.
        if (isRunAndShoot || IsAttack())
        {
            if (timeAcc >= eventGapTime && !roleAnimMachine.IsDead())
            {
                timeAcc = 0;
                eventGapTime = Random.RandomRange(PrefabSingleton<GlobalConfig>.Instance.minEnemyAttackGapSec,
              PrefabSingleton<GlobalConfig>.Instance.maxEnemyAttackGapSec);

                Shot();
                RotateToTarget();
                // Returning here skips the extra rotation below, since one was just done.
                return;
            }
        }

        // Between shots, keeps facing the target while moving.
        if (isRunAndShoot)
        {
            RotateToTarget();
        }


    }

    /**
     * Shooting behavior 
     */
    protected virtual void Shot()
    {
        // Any of these conditions stops the shot before sound or animation: the soldier is dead,
        // loading is unfinished, there is no line of sight, or there is no level data.
        if (isDead || !jalriNor.Unity.SingletonScript<Game.PlayLoadingHelper>.Instance.IsLoadingFinished || !IsShootable() || entityJson == null)
        {
            return;
        }

        // No shots are fired after the mission has been won or lost.
        if (SingletonMonoBehaviour<LevelMissionManager>.Instance.IsSucceed() || SingletonMonoBehaviour<LevelMissionManager>.Instance.IsFail())
        {
            return;
        }

        // Move-and-shoot already plays its own firing animation.
        if (!isRunAndShoot)
        {
            roleAnimMachine.Shoot();
        }

        int r = Random.RandomRange(0, fxEnemyShot.Length);

        SingletonMonoBehaviour<SoundManager>.Instance.Play(fxEnemyShot[r], this.gameObject, Time.timeScale);

        Transform _target = GetAttackTarget();
        transform.LookAt(_target);
        weapon.Shoot(_target);


        // Hit info passed to non-player targets, marked as not from the player, with a fixed point
        // of (0, 0.5, 0).
        HitParam parm = new HitParam();
        parm.isFromPlayer = false;
        parm.hit = new RaycastHit();
        parm.hit.point = new Vector3(0, 0.5f, 0);

        // The player takes damage only when the level data targets the player and the hit roll
        // succeeds. The hit-direction indicator is then shown toward this soldier.
        if (playerHealth != null && entityJson.attackTarget == EntityType.Player && IsHit())
        {
            playerHealth.Hit();
            playerHealth.Damage(GetDamage(), null);

            //Show hit warn indicator
            SingletonMonoBehaviour<HitWarnManager>.Instance.ShowDir(transform);

        }

        Health otherHealth = _target.GetComponent<Health>();

        // Other targets use a separate hit roll. The player's transform is excluded here, so the
        // player is only damaged through the branch above.
        if (otherHealth != null && _target != player.transform && IsHit())
        {
            otherHealth.Damage(GetDamage(), parm);
        }
    }

    /// <summary>
    /// Damage per hit is attackDamage, reduced in easy mode by the configured fraction, truncated
    /// to int and never below 1. For example, 10 with a 0.3 reduction gives 7, and 1 with a 0.5
    /// reduction gives 0, which is raised to 1. Missing or non-positive damage yields 1.
    /// </summary>
    private int GetDamage()
    {
        if (entityJson == null || entityJson.attackDamage <= 0)
        {
            return 1;
        }

        return Mathf.Max(1, (int)(entityJson.attackDamage * (jalriNor.Unity.SingletonScript<LevelLoader>.Instance.IsEasyMode ? (1 - PrefabSingleton<GlobalConfig>.Instance.EasyEnemeyAttackDec) : 1.0f)));
    }

    /// <summary>
    /// Without a positive hitRate, the chance is a fixed 5% against the player and 1% otherwise.
    /// Otherwise the rate is multiplied by a config factor while the joystick is held, and against
    /// the player it falls linearly to 0 across the fade-off range. For example, rate 0.8, range
    /// 10–30 and distance 20 give 0.8 × (1 − 10/20) = 0.4; beyond 30 the chance is 0.
    /// </summary>
    private bool IsHit()
    {
        if (entityJson == null || entityJson.hitRate <= 0)
        {
            if (entityJson.attackTarget == EntityType.Player)
            {
                return Random.RandomRange(0f, 1f) <= 0.05f;
            }
            else
            {
                return Random.RandomRange(0f, 1f) <= 0.01f;
            }
        }

        float _hitRate = (float)entityJson.hitRate;

        if (JoyStick.Instance != null && JoyStick.Instance.IsPressing)
        {
            _hitRate *= PrefabSingleton<GlobalConfig>.Instance.EnemyHitRateCoef;
        }

        if (entityJson.attackTarget == EntityType.Player)
        {

            Vector2 playerzxMove = new Vector2(PlayerMotor.Instance.transform.position.x, PlayerMotor.Instance.transform.position.z);
            Vector2 enemyzxMove = new Vector2(transform.position.x, transform.position.z);

            float dist = Vector2.Distance(playerzxMove, enemyzxMove);

            float fadeOffStart = PrefabSingleton<GlobalConfig>.Instance.EnemyAttackFadeOffStart;
            float fadeOffEnd = PrefabSingleton<GlobalConfig>.Instance.EnemyAttackFadeOffEnd;

            if (dist >= fadeOffStart && dist <= fadeOffEnd)
            {
                _hitRate = _hitRate * (1 - (dist - fadeOffStart) / (fadeOffEnd - fadeOffStart));
            }

            if (dist > fadeOffEnd)
            {
                _hitRate = 0;
            }
        }

        return Random.Range(0.0f, 1.0f) <= _hitRate;
    }

    private float GetDistToPlayer()
    {
        Vector2 playerzxMove = new Vector2(PlayerMotor.Instance.transform.position.x, PlayerMotor.Instance.transform.position.z);
        Vector2 enemyzxMove = new Vector2(transform.position.x, transform.position.z);

        return Vector2.Distance(playerzxMove, enemyzxMove);
    }

    /// <summary>
    /// True when the player is within the configured safe distance on the XZ plane.
    /// </summary>
    public bool IsAttackRange()
    {
        float dist = GetDistToPlayer();

        return dist <= PrefabSingleton<GlobalConfig>.Instance.EnemySafeDistance;
    }

    /// <summary>
    /// Visible only if the first renderer is currently rendered and the position projects inside
    /// the scene camera's screen, excluding the top 10 pixels.
    /// </summary>
    protected bool IsVisible()
    {
        bool visible = renders != null && renders.Length > 0 && this.renders[0].isVisible;

        Camera camera = GlobalReference.Instance.camScene;
        Vector3 screenpoint = camera.WorldToScreenPoint(transform.position);
        visible = visible && (screenpoint.x > 0 && screenpoint.x < Screen.width) && (screenpoint.y > 0 && screenpoint.y < Screen.height - 10);

        return visible;
    }

    /// <summary>
    /// Friendly entities and those without level data can always shoot. For the rest, the
    /// BallisticController line cast from lineCastTest's position, given this transform, decides.
    /// </summary>
    protected bool IsShootable()
    {
        return this.entityJson == null || this.entityJson.type == EntityType.Friend
            || jalriNor.Unity.SingletonScript<BallisticController>.Instance.LineCast(lineCastTest.transform.position, this.transform);
    }


}
