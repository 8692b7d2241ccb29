/*
 * Drives a hostage's animations through a coroutine state machine. Awake registers eight clip
 * groups, then starts the machine's MainLoop; from then on the public methods (Hit, Walk, Run,
 * Idle, CrouchAim, Dead) only request states, and each nested state plays a clip on this
 * controller when it enters or continues. The machine starts in Stand and keeps the previous state
 * in LastEnum, which Idle, Hit and Dead read to choose between crouching and standing clips. Hit
 * goes through InterruptState. Walk, Run and Dead first clear pending changes and interruptions,
 * while Idle and CrouchAim change state directly.
 */
using UnityEngine;
using System.Collections;

public class HostageAnimationController : AnimationHelper<HostageGroupName>
{
    [HideInInspector]
    public const float hitPauseTime = 0.4f; 

    /// <summary>
    /// Set by the base HostageState.Enter; CurrentStateEnum and IsDead read the machine's
    /// CurrentEnum instead of this field.
    /// </summary>
    public HostageStateEnum currentEnum;
    HostageMachine hostageMachine;

    /// <summary>
    /// Clip names are this prefix plus a suffix, e.g. "Hostage_" + "Crouch_dead" gives
    /// "Hostage_Crouch_dead"; being protected, a subclass can replace it before Awake builds the
    /// names.
    /// </summary>
    protected string rolePrefix = "Hostage_";
    string strCrouchIdle = "Crouch_idle";
    string strCrouchDead = "Crouch_dead";
    string strCrouchHit = "Crouch_hit";
    string strStandIdle = "stand_idle";
    string strStandDead = "stand_dead";
    string strStandHit = "stand_hit";
    string strStandWalk = "stand_walk";
    string strRun = "stand_run";

    protected virtual void Awake()
    {
        // The four looping groups (crouch idle, stand idle, walk, run) cross-fade over 0.1 and
        // loop; the dead and hit groups take AnimFrag's default play method and wrap mode.
        AddGroup(HostageGroupName.CrouchDead, new AnimFrag(rolePrefix + strCrouchDead));
        AddGroup(HostageGroupName.CrouchHit, new AnimFrag(rolePrefix + strCrouchHit));
        AddGroup(HostageGroupName.CrouchIdle, new AnimFrag(rolePrefix + strCrouchIdle, PlayMethod.CrossFade, 0.1f, WrapMode.Loop));
        AddGroup(HostageGroupName.StandIdle, new AnimFrag(rolePrefix + strStandIdle, PlayMethod.CrossFade, 0.1f, WrapMode.Loop));
        AddGroup(HostageGroupName.StandDead, new AnimFrag(rolePrefix + strStandDead));
        AddGroup(HostageGroupName.StandHit, new AnimFrag(rolePrefix + strStandHit));
        AddGroup(HostageGroupName.StandWalk, new AnimFrag(rolePrefix + strStandWalk, PlayMethod.CrossFade, 0.1f, WrapMode.Loop));
        AddGroup(HostageGroupName.StandRun, new AnimFrag(rolePrefix + strRun, PlayMethod.CrossFade, 0.1f, WrapMode.Loop));

        // Groups are registered before the machine is built and its loop started, so any clip a
        // state plays already exists. MainLoop runs as a coroutine owned by this component, so it
        // stops if the GameObject is deactivated or destroyed.
        hostageMachine = new HostageMachine(this);
        StartCoroutine(hostageMachine.MainLoop());
    }

    /// <summary>
    /// 获得当前动画状态
    /// </summary>
    /// <returns></returns>
    public HostageStateEnum CurrentStateEnum()
    {
        return hostageMachine.CurrentEnum;
    }

    /// <summary>
    /// 动画控制：被击中
    /// </summary>
    public void Hit()
    {
        // Unlike Walk, Run and Dead, Hit leaves pending changes and interruptions in place and
        // goes through InterruptState instead of ChangeState.
        hostageMachine.InterruptState(HostageStateEnum.Hit);
    }

    /// <summary>
    /// 动画控制：走路
    /// </summary>
    public void Walk()
    {
        // Clears the machine's pending changes and interruptions before requesting Walk; Run does
        // the same.
        hostageMachine.ClearChangingAndInterrution();
        hostageMachine.ChangeState(HostageStateEnum.Walk);
    }

    /// <summary>
    /// 动画控制：跑
    /// </summary>
    public void Run()
    {
        hostageMachine.ClearChangingAndInterrution();
        hostageMachine.ChangeState(HostageStateEnum.Run);
    }

    protected override void BeforePlay(HostageGroupName name)
    {

    }

    public void Idle()
    {
        // Idle has no pose of its own: IdleState picks the clip from LastEnum, so after Crouch it
        // shows the crouching idle.
        hostageMachine.ChangeState(HostageStateEnum.Idle);
    }

    public void CrouchAim()
    {
        // Crouch has no separate aim clip; entering it plays the looping CrouchIdle.
        hostageMachine.ChangeState(HostageStateEnum.Crouch);
    }

    /// <summary>
    /// 动画控制：死亡
    /// </summary>
    public void Dead()
    {
        // Switching every registered clip to WrapMode.Once first means the idle, walk and run
        // clips no longer loop once the hostage is dead.
        ChangeAllWrapMode(WrapMode.Once);

        hostageMachine.ClearChangingAndInterrution();

        hostageMachine.ChangeState(HostageStateEnum.Dead);
    }

    /// <summary>
    /// 判断打中时候是否死亡
    /// </summary>
    /// <returns></returns>
    public bool IsDead()
    {
        // True only once the machine has reached Dead; a hostage still in HitState reports false.
        return hostageMachine.CurrentEnum == HostageStateEnum.Dead;
    }

    #region 状态机
    /// <summary>
    /// 动画状态机
    /// </summary>
    public class HostageMachine : jalriNor.FSM.CrFSMMachine<HostageAnimationController, HostageStateEnum>
    {
        public HostageMachine(HostageAnimationController target) : base(target)
        {

        }

        public HostageMachine() { }

        /// <summary>
        /// 状态初始化
        /// </summary>
        protected override void Init()
        {
            // base.Init runs before the seven states are added; the machine then enters Stand, so
            // the hostage shows StandIdle until another state is requested.
            base.Init();

            states.Add(new StandState(target, HostageStateEnum.Stand, this));
            states.Add(new CrouchState(target, HostageStateEnum.Crouch, this));
            states.Add(new HitState(target, HostageStateEnum.Hit, this));
            states.Add(new DeadState(target, HostageStateEnum.Dead, this));
            states.Add(new WalkState(target, HostageStateEnum.Walk, this));
            states.Add(new RunState(target, HostageStateEnum.Run, this));
            states.Add(new IdleState(target, HostageStateEnum.Idle, this));

            ChangeState(HostageStateEnum.Stand);
        }
    }

    public enum HostageStateEnum
    {
        Crouch,
        Stand,
        Hit,
        Dead,
        Walk,
        Run,
        Idle,
    }

    /// <summary>
    /// 动画状态机的状态基类
    /// </summary>
    public class HostageState : jalriNor.FSM.CrFSMState<HostageAnimationController, HostageStateEnum>
    {
        public HostageState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine)
        {

        }

        /// <summary>
        /// 上一个状态是不是站姿状态，以便在转换状态是怎么处理行为
        /// </summary>
        /// <returns></returns>
        public bool IsLastStandStatus()
        {
            // Four of the seven values count as standing: Stand, Walk, Run and Idle. Crouch, Hit
            // and Dead do not, so, for example, an Idle entered straight after Hit plays
            // CrouchIdle.
            return machine.LastEnum == HostageStateEnum.Stand ||
                machine.LastEnum == HostageStateEnum.Walk ||
                machine.LastEnum == HostageStateEnum.Run ||
                machine.LastEnum == HostageStateEnum.Idle;
        }

        protected override IEnumerator Enter()
        {
            target.currentEnum = enumValue;
            yield return null;
        }

        protected override IEnumerator Exit()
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

        /// <summary>
        /// Returns true, so every Play guarded by it runs.
        /// </summary>
        protected bool CanTrigger()
        {
            return true;
        }

        public override void Update() { }
    }

    /// <summary>
    /// 动画状态机的状态:蹲
    /// </summary>
    public class CrouchState : HostageState
    {
        public CrouchState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            if (CanTrigger())
            {
                target.Play(HostageGroupName.CrouchIdle);
            }

            yield return null;
        }
    }

    /// <summary>
    /// 动画状态机的状态:站立状态
    /// </summary>
    public class StandState : HostageState
    {
        public StandState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            // Enter and Continue share Stand(), so both entering and continuing this state play
            // StandIdle.
            Stand();
            yield return null;
        }

        void Stand()
        {
            if (CanTrigger())
            {
                target.Play(HostageGroupName.StandIdle);
            }
        }

        protected override IEnumerator Continue()
        {
            Stand();
            yield return null;
        }
    }

    /// <summary>
    /// 动画状态机的状态:待机状态
    /// </summary>
    public class IdleState : HostageState
    {
        public IdleState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            // Enter and Continue make the same choice: after Stand, Walk, Run or Idle the standing
            // idle, after Crouch, Hit or Dead the crouching one.
            if (IsLastStandStatus())
            {
                target.Play(HostageGroupName.StandIdle);
            }
            else
            {
                target.Play(HostageGroupName.CrouchIdle);
            }
            yield return null;
        }

        protected override IEnumerator Continue()
        {
            if (IsLastStandStatus())
            {
                target.Play(HostageGroupName.StandIdle);
            }
            else
            {
                target.Play(HostageGroupName.CrouchIdle);
            }
            yield return null;
        }
    }

    /// <summary>
    /// 动画状态机的状态:受伤
    /// </summary>
    public class HitState : HostageState
    {
        public HitState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            // When CanInterrupt is false the clip follows LastEnum, with Crouch giving CrouchHit
            // and Stand, Walk, Run or Idle giving StandHit.
            if (CanTrigger())
            {
                // 如果不是打断,只要播放受伤动画,并且不记录行为
                if (!machine.CanInterrupt())
                {
                    // 待机状态收到伤害,也当作被打断,蹲着受伤
                    if (machine.LastEnum == HostageStateEnum.Crouch)
                    {
                        target.Play(HostageGroupName.CrouchHit);
                    }
                    // 站着受伤(有可能倒下)
                    else if (IsLastStandStatus())
                    {
                        target.Play(HostageGroupName.StandHit);
                    }
                    // 收到两次伤害,还是播放上一个动画(蹲或者站)
                    else if (machine.Current.next == this)
                    {
                        if (IsLastStandStatus())
                        {
                            target.Play(HostageGroupName.StandHit);
                        }
                        else if (machine.Current.enumValue == HostageStateEnum.Crouch)
                        {
                            target.Play(HostageGroupName.CrouchHit);
                        }
                    }
                }
                // 否则, 蹲下状态
                else
                {
                    // The interrupting case reads CurrentEnum rather than LastEnum: Crouch gives
                    // CrouchHit, any other value StandHit.
                    if (machine.CurrentEnum == HostageStateEnum.Crouch)
                    {
                        target.Play(HostageGroupName.CrouchHit);
                    }
                    else
                    {
                        target.Play(HostageGroupName.StandHit);
                    }
                }
                // 受伤状态可被打断
                yield return new WaitForSeconds(hitPauseTime);
            }
            // The hitPauseTime wait of 0.4 s keeps Enter running after the hit clip starts; this
            // yield adds one more frame before Enter ends.
            yield return null;
        }
    }

    /// <summary>
    /// 动画状态机的状态:走路
    /// </summary>
    public class WalkState : HostageState
    {
        public WalkState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            // Enter and Continue both start the looping StandWalk.
            target.Play(HostageGroupName.StandWalk);
            yield return null;
        }

        protected override IEnumerator Continue()
        {
            target.Play(HostageGroupName.StandWalk);
            yield return null;
        }
    }

    /// <summary>
    /// 动画状态机的状态:跑
    /// </summary>
    public class RunState : HostageState
    {
        public RunState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            // Enter and Continue both start the looping StandRun.
            target.Play(HostageGroupName.StandRun);
            yield return null;
        }

        protected override IEnumerator Continue()
        {
            target.Play(HostageGroupName.StandRun);
            yield return null;
        }
    }

    /// <summary>
    /// 动画状态机的状态: 死亡
    /// </summary>
    public class DeadState : HostageState
    {
        float deadTime = 0;
        bool isChange = false;

        public DeadState(HostageAnimationController target, HostageStateEnum enumValue, HostageMachine machine)
            : base(target, enumValue, machine) { }

        protected override IEnumerator Enter()
        {
            // Both fields are reset on every entry.
            deadTime = 0;
            isChange = false;
            // Only a Crouch last state uses the crouching death; dying after Hit, Walk, Run, Idle
            // or Stand plays StandDead. Both use PlayStop rather than Play.
            if (machine.LastEnum == HostageStateEnum.Crouch)
            {
                target.PlayStop(HostageGroupName.CrouchDead);
            }
            else
            {
                target.PlayStop(HostageGroupName.StandDead);
            }
            yield return null;
        }
    }
    #endregion
}
