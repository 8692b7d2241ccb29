/*
 * Drives a free-roaming enemy with a coroutine finite state machine of Idle, Attack, Moving and
 * Dead states. EnemyHealth callbacks send injury to Attack and death to Dead. ReadyAttack switches
 * the enemy into combat mode, in which idle means crouching and moving means running. The states
 * poll TimeAcc timers to check whether the player is within EnemySafeDistance, which starts an
 * attack, or within MinDistForEscape, which sends the enemy to a hide point. isReadyAttack,
 * isAttack and isDead are only ever set to true, so once attacking the enemy cycles between Attack
 * and Moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

using jalriNor.FSM;

public class FreeAI : MonoBehaviour
{

    private enum State
    {
        Idle,          //   空闲                                        
        Attack,        //   攻击（开枪）
        Moving,        //   移动
        Dead           //   死亡
    }

    //Idle间隔
    public static float minIdleSec = 3;
    /// <summary>
    /// Static, so shared by every FreeAI. After the first idle, each idle lasts a random float in
    /// [minIdleSec, maxIdleSec].
    /// </summary>
    public static float maxIdleSec = 10;

    /// <summary>
    /// Also static; gives the range in seconds an Attack state lasts before the enemy moves again.
    /// </summary>
    public static float minAttackSec = 5;
    public static float maxAttackSec = 10;

    private CharactorEventAI aiController;      //AI移动控制器

    private AIMachine machine;
    
    private bool isReadyAttack;         //是否进入战斗态
    private bool isAttack;              //是否攻击
    private bool isDead;                //是否死亡

    private bool isFirstIdle = true;     //第一次Idle时停留时间缩短

    public bool IsDead
    {
        get { return isDead; }
    }

    void Awake()
    {
        // Wired in Awake, before Start builds the machine. Attack ignores injuries that arrive
        // before the machine exists. The assignment replaces any callback already set.
        EnemyHealth health = GetComponent<EnemyHealth>();
        health.onInjured = Attack;
        health.onDead = Dead;
    }
	// Use this for initialization
	void Start () 
	{
		aiController = GetComponent<CharactorEventAI>();
		
		machine = new AIMachine(this);
        // Stops any coroutines running on the movement controller before this component starts the
        // machine's loop.
        aiController.StopAllCoroutines();
        StartCoroutine(machine.MainLoop());
	}
	
	void Update (){}

    /// <summary>
    /// Runs only the first time. It also sets isFirstIdle again, so the next idle is short.
    /// </summary>
    public void ReadyAttack()  //设置成第一攻击优先
    {
        if (isReadyAttack)
            return;

        isReadyAttack = true;
        isFirstIdle = true;

        if (machine != null)
            machine.ChangeState(State.Moving);
    }

    public void Attack()
    {
        if (isAttack || machine == null)
            return;

        isAttack = true;

        if (machine != null)
            machine.ChangeState(State.Attack);

    }

    public void Dead()
    {
        if (isDead)
            return;

        isDead = true;

        // The manager is told to pick another attacker before this enemy enters the Dead state.
        FreeAIManager.Instance.PickOneAttack();

        machine.ChangeState(State.Dead);
    }

    /// <summary>
    /// Acts only in combat mode, while not yet attacking and while alive. Attack begins when the
    /// distance to the player on the ground plane is at most EnemySafeDistance.
    /// </summary>
    public void DetectAttackRange()
    {
        if (!isReadyAttack)
        {
            return;
        }
        if (isAttack)
        {
            return;
        }
        if (isDead)
        {
            return;
        }

        float dist = GetDistToPlayer();
        if (dist <= PrefabSingleton<GlobalConfig>.Instance.EnemySafeDistance)
        {
            isAttack = true;
            machine.ChangeState(State.Attack);
        }
    }

    public void DetectEscape()
    {
        if (isDead)
        {
            return;
        }

        if (IsEscape())
        {
            machine.ChangeState(State.Moving);
        }
    }

    /// <summary>
    /// 是否进入逃跑状态（判断距离，并设定一些怪物特殊逻辑）
    /// </summary>
    /// <returns></returns>
    public bool IsEscape()
    {
        return GetDistToPlayer() <= PrefabSingleton<GlobalConfig>.Instance.MinDistForEscape;
    }

    /// <summary>
    /// Height is ignored. Example: player at (0, 5, 0) and enemy at (3, 0, 4) gives a distance of
    /// 5.
    /// </summary>
    public float GetDistToPlayer()
    {
        Vector2 playerPos = new Vector2(PlayerMotor.Instance.transform.position.x, PlayerMotor.Instance.transform.position.z);
        Vector2 pos = new Vector2(transform.position.x, transform.position.z);
        return Vector2.Distance(playerPos, pos);
    }

    #region AI逻辑

    private class AIMachine : CrFSMMachine<FreeAI, State>
    {
        public AIMachine(FreeAI target): base(target){}
        protected override void Init()
        {
            base.Init();

            // Registers one instance of each of the four states, then starts in Idle.
            states.Add(new IdleState(target, State.Idle, this));
            states.Add(new AttackState(target, State.Attack, this));
            states.Add(new MovingState(target, State.Moving, this));
            states.Add(new DeadState(target, State.Dead, this));

            ChangeState(State.Idle);
        }
    }

    private class AIState : CrFSMState<FreeAI, State>
    {
        /// <summary>
        /// Each state instance has its own timers: a range check every 1 s and an escape check
        /// every 0.5 s, polled from the states' Update methods.
        /// </summary>
        protected TimeAcc accDetect = new TimeAcc(1f, false);      //检测敌人距离时间累计
        protected TimeAcc accDetectEscape = new TimeAcc(0.5f, false);

        public AIState(FreeAI target, State enumValue, CrFSMMachine<FreeAI, State> machine) : base(target, enumValue, machine) 
        {

        }
		protected override IEnumerator Enter () 
		{
			yield return null;
		}
		protected override IEnumerator Exit () 
		{
			yield return null;
		}
        protected override IEnumerator Pause() 
		{
			yield return null;
		}
        protected override IEnumerator Continue() 
		{
			yield return null;
		}

        public override void Update()
        {

        }
    }

    private class IdleState : AIState
    {
        private TimeAcc acc = new TimeAcc(2f, false);          //空闲时间累计


        public IdleState(FreeAI target, State enumValue, CrFSMMachine<FreeAI, State> machine) : base(target, enumValue, machine) { }
        protected override IEnumerator Enter()
        {
            // The first idle uses the integer overload, so it lasts 1 or 2 s. Later idles use a
            // float in [3, 10] s by default.
            float duration = target.isFirstIdle ? Random.Range(1, 3) : Random.Range(minIdleSec, maxIdleSec);
            target.isFirstIdle = false;

            target.aiController.WalkEnd();

            // In combat mode the enemy crouches while idle; otherwise it plays the plain idle.
            if (target.isReadyAttack)
            {
                target.aiController.Crouch(null);
            }
            else
            {
                target.aiController.Idle(null);
            }

            acc.Reset(duration);
            yield return null;
        }

        public override void Update()
        {
            // When idle time runs out, the state changes to Moving if the enemy is alive. The
            // attack-range check runs after that request.
            if (acc.Update(Time.deltaTime))
            {
                if (!target.isDead)
                {
                    machine.ChangeState(State.Moving);
                }

                target.DetectAttackRange();
            }

            if (accDetect.Update())
            {
                target.DetectAttackRange();
            }


            if (accDetectEscape.Update())
            {
                target.DetectEscape();
            }
        }
    }

    private class AttackState : AIState
    {
        private TimeAcc moveAcc = new TimeAcc(5f, false);         //攻击时间累计

        public AttackState(FreeAI target, State enumValue, CrFSMMachine<FreeAI, State> machine) : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            target.aiController.WalkEnd();
            target.aiController.Attack(null);

            // Float overload, so the attack lasts anywhere from 5 to 10 s by default.
            moveAcc.Reset(Random.RandomRange(minAttackSec, maxAttackSec));
            yield return null;
        }

        public override void Update()
        {
            // The enemy turns toward its target every frame while attacking.
            target.aiController.RotateToTarget();

            if (moveAcc.Update(Time.deltaTime))
            {
                machine.ChangeState(State.Moving);
            }

            if (accDetectEscape.Update())
            {
                target.DetectEscape();
            }
        }

    }

    private class MovingState : AIState
    {
        private bool update;   //中途利用update打开是否可跳转到其他状态的开关
        private float delay;
        private Assets.Scripts.LevelEditor.BfEvent bfEvent;
        
        public MovingState(FreeAI target, State enumValue, CrFSMMachine<FreeAI, State> machine) : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            if (!target.isDead)
            {
                // A fresh move event is built on each entry, aimed at a hide point chosen near
                // this enemy.
                Transform closestPoint = SingletonMonoBehaviour<HidePoints>.Instance.GetRandomClosestPoint(target.transform);
                bfEvent = new Assets.Scripts.LevelEditor.BfEvent();
                bfEvent.moveTarget = closestPoint;

                PlayAnimate();

                update = true;

                // Arrival is not checked for the first 0.3 s, so a path that has not started yet
                // is not taken as arrival.
                delay = 0.3f;
            }

            yield return null;
        }

        protected virtual void PlayAnimate()
        {
            // In combat mode it runs, and while attacking with the player inside escape range it
            // runs while shooting. Outside combat mode it walks.
            if (target.isReadyAttack)
            {
                if (target.isAttack && target.IsEscape())
                {
                    target.aiController.RunAndAttack(bfEvent);
                }
                else
                {
                    target.aiController.Run(bfEvent);
                }
            }
            else
            {
                target.aiController.Walk(bfEvent);
            }
        }

        public override void Update()
        {
            if (delay >= 0)
                delay -= Time.deltaTime;
            // update is cleared so the arrival change fires once. The next state is Attack if
            // isAttack is set, otherwise Idle.
            if (delay < 0 && update && target.aiController.IsGetDestination())
            {
                update = false;
                target.aiController.WalkEnd();

                if (target.isAttack)
                {
                    machine.ChangeState(State.Attack);
                }
                else
                {
                    machine.ChangeState(State.Idle);
                }
            }

            if (accDetect.Update())
            {
                target.DetectAttackRange();
            }

            // If the enemy dies while moving, walking is stopped on every frame.
            if (target.isDead)
            {
                target.aiController.WalkEnd();
            }
        }
    }

    private class DeadState : AIState
    {
        public DeadState(FreeAI target, State enumValue, CrFSMMachine<FreeAI, State> machine) : base(target, enumValue, machine) { }
        protected override IEnumerator Enter()
        {
            // Stops movement, then runs the shared one-frame enter.
            target.aiController.WalkEnd();
            return base.Enter();
        }
    }

    #endregion

}
