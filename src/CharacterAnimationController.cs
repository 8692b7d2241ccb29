/*
 * Drives an enemy character's animations through a finite-state machine. Awake registers clip
 * groups keyed by GroupName, building each clip name from rolePrefix plus a suffix string, and
 * then creates EnemyMachine and starts its MainLoop coroutine. Public methods such as Walk, Run
 * and Dead request a state with ChangeState, some after clearing queued changes, while Hit and
 * Shoot go through InterruptState. Each state's Enter or Continue coroutine plays a group through
 * target.Play, usually choosing a crouch or stand variant from the machine's last or current
 * state. The run-and-shoot and walk-and-shoot states work on every child Animation directly: they
 * layer a looping shoot clip over the upper body, and the matching End methods undo that setup
 * when the state pauses or exits.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 角色动画组件
/// </summary>
public class CharacterAnimationController : AnimationHelper<GroupName>
{
    /// <summary>
    /// Used twice: HitState waits this many seconds (0.4) after starting a hit clip, and Awake uses
    /// it as the custom clip length of the StandHit group, so the wait and the clip last the same
    /// time.
    /// </summary>
    [HideInInspector]
    public const float hitPauseTime = 0.4f; //受击动画暂停的时间
    /// <summary>
    /// Each value is the key of exactly one state object, registered in EnemyMachine.Init.
    /// </summary>
    public enum EnemyStateEnum
    {
        Crouch = 0,  //蹲
        Stand = 1,   //站
        Hit = 2, //受击
        Shot = 3, //射击
        Dead = 4, //死亡
        Walk = 5, //走路
        Run = 6, //持续奔跑
        Idle = 7, //待机动画组
        Aim = 8, //瞄准
        RunAndShoot = 9, //前进射击一次
        HideCrouch = 10, //隐藏的蹲姿
        WalkAndShoot = 11, //靠近敌人射击一次
    }

    /// <summary>
    /// Written only by EnemyState.Enter. Among the states here, only HideCrouchState's Enter
    /// reaches the base Enter, because the others override Enter without calling it, so entering
    /// them leaves this value as it was.
    /// </summary>
    public EnemyStateEnum currentEnum;

    #region 角色动画组件
    /// <summary>
    /// Created at the end of Awake. Every public state method dereferences it, so calling any of
    /// them before Awake has run would throw a NullReferenceException.
    /// </summary>
    private EnemyMachine enemyMachine;

    #region 状态机及状态
    /// <summary>
    /// Binds the generic machine to this controller and to EnemyStateEnum, so states reach the
    /// component through target and the machine through machine.
    /// </summary>
    public class EnemyMachine : jalriNor.FSM.CrFSMMachine<CharacterAnimationController, EnemyStateEnum>
    {
        public EnemyMachine(CharacterAnimationController target)
            : base(target)
        { }

        public EnemyMachine()
        { }

        /// <summary>
        /// The base Init runs first. Then one state is added for each of the twelve enum values,
        /// each constructed with its own enum value and this machine as owner.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            states.Add(new StandState(target, EnemyStateEnum.Stand, this));
            states.Add(new CrouchState(target, EnemyStateEnum.Crouch, this));
            states.Add(new HitState(target, EnemyStateEnum.Hit, this));
            states.Add(new DeadState(target, EnemyStateEnum.Dead, this));
            states.Add(new ShotState(target, EnemyStateEnum.Shot, this));
            states.Add(new WalkState(target, EnemyStateEnum.Walk, this));
            states.Add(new RunState(target, EnemyStateEnum.Run, this));
            states.Add(new IdleState(target, EnemyStateEnum.Idle, this));
            states.Add(new AimState(target, EnemyStateEnum.Aim, this));
            states.Add(new RunAndShootState(target, EnemyStateEnum.RunAndShoot, this));
            states.Add(new HideCrouchState(target, EnemyStateEnum.HideCrouch, this));
            states.Add(new WalkAndShootState(target, EnemyStateEnum.WalkAndShoot, this));
            // The machine starts in Idle, so a fresh enemy plays one of the random stand idles.
            ChangeState(EnemyStateEnum.Idle);
        }

    }

    /// <summary>
    /// Shared base for every state: each coroutine yields once and does nothing else, so subclasses
    /// override only the phases that need to play a clip.
    /// </summary>
    public class EnemyState : jalriNor.FSM.CrFSMState<CharacterAnimationController, EnemyStateEnum>
    {
        public EnemyState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        /// <summary>
        /// 上一个状态是否为站立的状态
        /// </summary>
        /// <returns></returns>
        public bool IsLastStandStatus()
        {
            // True when the previous state was Stand, Walk, Run, Idle or RunAndShoot.
            // WalkAndShoot, Aim, HideCrouch, Shot, Hit and Dead all count as not standing, so
            // after any of them the stand branches in HitState and AimState are not taken.
            return machine.LastEnum == EnemyStateEnum.Stand ||
                    machine.LastEnum == EnemyStateEnum.Walk ||
                    machine.LastEnum == EnemyStateEnum.Run ||
                    machine.LastEnum == EnemyStateEnum.Idle ||
                    machine.LastEnum == EnemyStateEnum.RunAndShoot;
        }

        protected override IEnumerator Enter()
        {
            target.currentEnum = this.enumValue;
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
        /// Always returns true here, so every branch guarded by it always runs.
        /// </summary>
        protected bool CanTrigger()
        {
            return true;
        }

        public override void Update()
        {
            
        }
    }

    public class CrouchState : EnemyState
    {
        public CrouchState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        /// <summary>
        /// Plays the Crouch group, which Awake maps to the hide_crouch clip with a 0.2 s
        /// cross-fade.
        /// </summary>
        protected override System.Collections.IEnumerator Enter()
        {
            if (CanTrigger())
            {
                target.Play(GroupName.Crouch);
            }
            yield return null;
        }
    }

    public class HideCrouchState : EnemyState
    {
        public HideCrouchState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        /// <summary>
        /// Plays first, then hands back the base Enter coroutine so that currentEnum is also set to
        /// HideCrouch when that coroutine runs.
        /// </summary>
        protected override System.Collections.IEnumerator Enter()
        {
            target.Play(GroupName.HideCrouch);
            return base.Enter();
        }
    }


    public class StandState : EnemyState
    {
        public StandState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        /// <summary>
        /// Enter and Continue share Stand(), so the stand clip starts again when the state resumes
        /// after a pause.
        /// </summary>
        protected override System.Collections.IEnumerator Enter()
        {
            Stand();
            yield return null;
        }

        void Stand()
        {
            if (CanTrigger())
            {
                target.Play(GroupName.Stand);
            }
        }

        protected override System.Collections.IEnumerator Continue()
        {
            Stand();
            yield return null;
        }
    }

    public class IdleState : EnemyState
    {
        /// <summary>
        /// Keeps the idle picked on Enter so that Continue resumes the same clip instead of drawing
        /// a new one.
        /// </summary>
        private GroupName idle = GroupName.StandIdle0;
        public IdleState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        protected override System.Collections.IEnumerator Enter()
        {
            idle = GetIdle();
            target.Play(idle);
            yield return null;
        }

        /// <summary>
        /// 随机得到一个站立的动作
        /// </summary>
        /// <returns></returns>
        GroupName GetIdle()
        {
            // The integer Random.Range excludes its upper bound, so rand is 0, 1 or 2 with equal
            // chance. For example, rand == 2 selects StandIdle2.
            var rand = UnityEngine.Random.Range(0, 3);
            if (rand == 0)
                return GroupName.StandIdle0;
            else if (rand == 1)
                return GroupName.StandIdle1;
            else
                return GroupName.StandIdle2;
        }

        protected override IEnumerator Continue()
        {
            // A resumed idle does not replay once the machine's current state is Dead.
            if (!target.IsDead())
                target.Play(idle);
            yield return null;
        }

    }

    /// <summary>
    /// Plays a looping run on the legs with a shoot clip mixed onto the upper body. Pause and Exit
    /// both call RunAndAttackEnd, so the layering is removed whether the state is interrupted or
    /// left.
    /// </summary>
    public class RunAndShootState : EnemyState
    {
        public RunAndShootState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        protected override System.Collections.IEnumerator Enter()
        {
            RunAndAttack();
            yield return null;
        }

        protected override System.Collections.IEnumerator Continue()
        {
            RunAndAttack();
            yield return null;
        }

        protected override System.Collections.IEnumerator Pause()
        {
            target.RunAndAttackEnd();
            yield return null;
        }

        protected override System.Collections.IEnumerator Exit()
        {
            target.RunAndAttackEnd();
            yield return null;
        }

        void RunAndAttack()
        {
            // GetComponentsInChildren also returns an Animation on this object itself, so every
            // rigged model under the enemy is set up the same way.
            Animation[] animations = target.GetComponentsInChildren<Animation>();
            // For example, this yields "Enemy_M_assault" + "_run_02" = "Enemy_M_assault_run_02".
            string strRun2 = target.rolePrefix + target.strRun2;
            string strCrouchShot = target.rolePrefix + target.strCrouchShot;
            for (int i = 0; i < animations.Length; i++)
            {
                var a = animations[i];
                var spine1 = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
                var rightThight = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh");
                var leftThight = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh");
                // An Animation whose hierarchy lacks the Spine1 bone is skipped without being
                // stopped, because the shoot clip cannot be confined to the upper body without it.
                if (spine1 == null) continue;
                // Stopping every clip first clears whatever group was playing, so only the two
                // layered clips below remain.
                a.Stop();

                if (a.GetClip(strRun2) != null)
                {
                    // The legs take layer 0. The shoot clip goes on the higher layer 1 and
                    // overrides the bones it animates.
                    a[strRun2].layer = 0;
                    a[strRun2].wrapMode = WrapMode.Loop;
                    // The run clip plays forward, looping on the base layer.
                    a[strRun2].speed = 1;
                    a.Play(strRun2);
                }

                if (a.GetClip(strCrouchShot) != null)
                {
                    // AddMixingTransform confines the shoot clip to Spine1 and its child bones,
                    // leaving the pelvis and legs to the run clip. The Play call that follows, in
                    // its default mode, stops only clips on the same layer, so the layer 0 run
                    // keeps going.
                    a[strCrouchShot].AddMixingTransform(spine1);
                    a[strCrouchShot].layer = 1;
                    a[strCrouchShot].wrapMode = WrapMode.Loop;
                    a.Play(strCrouchShot);
                }
            }
        }
    }

    /// <summary>
    /// Same layering as RunAndShootState, but the legs play the walk clip. Its run-speed line has
    /// no counterpart here, so the walk plays at whatever speed the clip state already has.
    /// </summary>
    public class WalkAndShootState : EnemyState
    {
        public WalkAndShootState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        protected override System.Collections.IEnumerator Enter()
        {
            WalkAndAttack();
            yield return null;
        }

        protected override System.Collections.IEnumerator Continue()
        {
            WalkAndAttack();
            yield return null;
        }

        protected override System.Collections.IEnumerator Pause()
        {
            target.WalkAndAttackEnd();
            yield return null;
        }

        protected override System.Collections.IEnumerator Exit()
        {
            target.WalkAndAttackEnd();
            yield return null;
        }

        void WalkAndAttack()
        {
            Animation[] animations = target.GetComponentsInChildren<Animation>();
            string strWalk = target.rolePrefix + target.strWalk;
            string strCrouchShot = target.rolePrefix + target.strCrouchShot;
            for (int i = 0; i < animations.Length; i++)
            {
                var a = animations[i];
                var spine1 = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
                var rightThight = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh");
                var leftThight = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh");
                if (spine1 == null) continue;
                a.Stop();

                if (a.GetClip(strWalk) != null)
                {
                    a[strWalk].layer = 0;
                    a[strWalk].wrapMode = WrapMode.Loop;
                    a.Play(strWalk);
                }

                if (a.GetClip(strCrouchShot) != null)
                {
                    a[strCrouchShot].AddMixingTransform(spine1);
                    a[strCrouchShot].layer = 1;
                    a[strCrouchShot].wrapMode = WrapMode.Loop;
                    a.Play(strCrouchShot);
                }
            }
        }
    }


    /// <summary>
    /// Picks a crouch or stand hit clip, then keeps the Enter coroutine alive for hitPauseTime.
    /// </summary>
    public class HitState : EnemyState
    {
        public HitState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        protected override System.Collections.IEnumerator Enter()
        {
            if (CanTrigger())
            {
                // When CanInterrupt reports false, the state the machine came from (LastEnum)
                // decides the clip. When it reports true, the current state decides instead.
                if (!machine.CanInterrupt())
                {
                    if (machine.LastEnum == EnemyStateEnum.Crouch)
                    {
                        target.Play(GroupName.CrouchHit);
                    }
                    else if (IsLastStandStatus())
                    {
                        target.Play(GroupName.StandHit);
                    }
                    else if (machine.Current.next == this)
                    {
                        if (IsLastStandStatus())
                        {
                            target.Play(GroupName.StandHit);
                        }
                        else if (machine.Current.enumValue == EnemyStateEnum.Crouch)
                        {
                            target.Play(GroupName.CrouchHit);
                        }
                    }
                }
                else if (machine.CurrentEnum == EnemyStateEnum.Crouch)
                {
                    target.Play(GroupName.CrouchHit);
                }
                else
                {
                    target.Play(GroupName.StandHit);
                }
                // The wait is inside the guard, so it happens even when no branch played a clip.
                // For example, after Aim, with CanInterrupt false and no queued next state,
                // nothing plays, but the wait still lasts 0.4 s.
                yield return new WaitForSeconds(hitPauseTime);
            }
            yield return null;
        }


    }

    public class ShotState : EnemyState
    {
        public ShotState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        protected override System.Collections.IEnumerator Enter()
        {
            if (CanTrigger())
            {
                // interrupted picks whether the current or the last state decides between the crouch and
                // stand shot.
                var interrupted = machine.CanInterrupt();
                // Example: interrupted and current state Crouch gives CrouchShot. Not interrupted
                // with last state Idle gives StandShot.
                if ((interrupted && machine.CurrentEnum == EnemyStateEnum.Crouch) || (!interrupted && machine.LastEnum == EnemyStateEnum.Crouch))
                {
                    target.Play(GroupName.CrouchShot);
                }
                else
                {
                    target.Play(GroupName.StandShot);
                }
            }
            yield return null;
        }

        public override void Update()
        {
        }
    }

    public class WalkState : EnemyState
    {
        public WalkState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }


        protected override System.Collections.IEnumerator Enter()
        {
            // Walk is a looping group whose speed comes from the easy-mode customSpeed set in
            // Awake.
            target.Play(GroupName.Walk);
            yield return null;
        }

        protected override System.Collections.IEnumerator Continue()
        {
            target.Play(GroupName.Walk);
            yield return null;
        }
    }

    public class RunState : EnemyState
    {
        /// <summary>
        /// Always Run1 here. The Run2 clip is used only directly by RunAndShootState.
        /// </summary>
        private GroupName run = GroupName.Run1;
        public RunState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }


        protected override System.Collections.IEnumerator Enter()
        {
            target.Play(run);
            yield return null;
        }

        protected override System.Collections.IEnumerator Continue()
        {
            target.Play(run);
            yield return null;
        }
    }


    public class AimState : EnemyState
    {
        public AimState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        /// <summary>
        /// Aim forwards to Crouch or Stand through CrouchAim or StandAim, which issue ChangeState.
        /// If the last state was neither crouching nor standing, no change is requested and the
        /// machine stays in Aim.
        /// </summary>
        protected override IEnumerator Enter()
        {
            if (machine.LastEnum == EnemyStateEnum.Crouch)
            {
                target.CrouchAim();
            }
            else if (IsLastStandStatus())
            {
                target.StandAim();
            }
            yield return null;
        }


    }

    /// <summary>
    /// 死亡
    /// </summary>
    public class DeadState : EnemyState
    {
        public DeadState(CharacterAnimationController target, EnemyStateEnum enumValue, EnemyMachine machine)
            : base(target, enumValue, machine)
        {
        }

        /// <summary>
        /// PlayStop is used for both death clips, and both groups are ClampForever, so the body
        /// holds the last frame.
        /// </summary>
        protected override System.Collections.IEnumerator Enter()
        {
            deadTime = 0;
            isChange = false;
            // Only a previous Crouch state gives the crouch death. Any other previous state,
            // HideCrouch included, gives StandDead.
            if (machine.LastEnum == EnemyStateEnum.Crouch)
            {
                target.PlayStop(GroupName.CrouchDead);
            }else
            {
                target.PlayStop(GroupName.StandDead);
            }
            yield return null;
        }
        private float deadTime = 0;
        private bool isChange = false;

    }
    #endregion

    /// <summary>
    /// Prepended with no separator to every suffix below. Awake and the shoot-layer methods build
    /// full clip names from it, so a different prefix must already be set when Awake runs.
    /// </summary>
    protected string rolePrefix = "Enemy_M_assault";

    /// <summary>
    /// Awake wires these to groups: the Crouch group plays strCrouchIdle, the HideCrouch group
    /// plays strHideCrouch, and the Stand group plays strStandAim.
    /// </summary>
    string strCrouchIdle = "hide_crouch_01";
    string strHideCrouch = "aim_crouch_01";
    string strCrouchDead = "dead_crouch_01";
    string strCrouchShot = "shoot_crouch_01";
    string strCrouchHit = "hit_crouch_01";

    string strStandIdle0 = "idle_stand_01";
    string strStandIdle1 = "idle_stand_02";
    string strStandIdle2 = "idle_stand_03";
    string strStandAim = "aim_stand_01";
    string strStandDead = "dead_stand_01";
    string strStandShot = "shoot_stand_01";
    string strStandHit = "hit_stand_01";

    /// <summary>
    /// Unlike the crouch and stand suffixes, these start with an underscore, so the walk clip, for
    /// example, becomes "Enemy_M_assault_walk_01".
    /// </summary>
    string strRun1 = "_run_01";
    string strRun2 = "_run_02";
    string strWalk = "_walk_01";

    static AnimFrag.CustomSpeed ih;

    /// <summary>
    /// Groups are registered before the machine is created, so every state entered from then on,
    /// starting with Idle from Init, finds its group. Subclasses that override Awake must call this
    /// base method.
    /// </summary>
    protected virtual void Awake()
    {
        // A cross-fade of 0.2 s blends into the crouch pose. Other groups use 0.1 s fades or play
        // with the helper's defaults.
        AddGroup(GroupName.Crouch,
            new AnimFrag(rolePrefix + strCrouchIdle, PlayMethod.CrossFade, 0.2f));
        AddGroup(GroupName.CrouchDead,
            new AnimFrag(rolePrefix + strCrouchDead, WrapMode.ClampForever));
        AddGroup(GroupName.CrouchShot,
            new AnimFrag(rolePrefix + strCrouchShot));
        AddGroup(GroupName.HideCrouch,
            new AnimFrag(rolePrefix + strHideCrouch));
        AddGroup(GroupName.CrouchHit,
            new AnimFrag(rolePrefix + strCrouchHit) { wrapMode = WrapMode.ClampForever });
        // The hit clip is given a custom length of hitPauseTime and is held on its last frame,
        // which lines up with HitState's 0.4 s wait.
        AddGroup(GroupName.StandHit,
            new AnimFrag(rolePrefix + strStandHit) { length = CharacterAnimationController.hitPauseTime, useCustomClipLength = true, wrapMode = WrapMode.ClampForever });

        AddGroup(GroupName.Stand,
            new AnimFrag(rolePrefix + strStandAim, PlayMethod.CrossFade, 0.2f, WrapMode.Loop));
        AddGroup(GroupName.StandDead,
            new AnimFrag(rolePrefix + strStandDead, WrapMode.ClampForever));
        AddGroup(GroupName.StandShot,
            new AnimFrag(rolePrefix + strStandShot));


        var frag = new AnimFrag(rolePrefix + strWalk, PlayMethod.CrossFade, 0.1f, WrapMode.Loop);
        // In easy mode the speed is 1 minus the configured decrease. For example, a decrease of
        // 0.25 gives 0.75. Otherwise the speed is 1. Both run groups below reuse this same
        // delegate.
        frag.customSpeed = () => {
            return LevelLoader.Instance.IsEasyMode ? 1f - PrefabSingleton<GlobalConfig>.Instance.EasyEnemeyRunDec : 1f; };
        AddGroup(GroupName.Walk, frag);

        var fragRun1 = new AnimFrag(rolePrefix + strRun1, PlayMethod.CrossFade, 0.1f, WrapMode.Loop)
        { customSpeed = frag.customSpeed };

        AddGroup(GroupName.Run1, fragRun1);

        var fragRun2 = new AnimFrag(rolePrefix + strRun2, PlayMethod.CrossFade, 0.1f, WrapMode.Loop)
        { customSpeed = frag.customSpeed };

        AddGroup(GroupName.Run2, fragRun2);

        var wrapModeLoop = WrapMode.Loop;
        AddGroup(GroupName.StandIdle0,
           new AnimFrag(rolePrefix + strStandIdle0, PlayMethod.CrossFade, 0.1f, wrapModeLoop));
        AddGroup(GroupName.StandIdle1,
            new AnimFrag(rolePrefix + strStandIdle1, PlayMethod.CrossFade, 0.1f, wrapModeLoop));
        AddGroup(GroupName.StandIdle2,
            new AnimFrag(rolePrefix + strStandIdle2, PlayMethod.CrossFade, 0.1f, wrapModeLoop));

        // The machine takes this component as target, and MainLoop runs as a coroutine on it, so
        // it stops if this component is disabled or destroyed.
        enemyMachine = new EnemyMachine(this);
        StartCoroutine(enemyMachine.MainLoop());
    }

    public EnemyStateEnum CurrentStateEnum()
    {
        return enemyMachine.CurrentEnum;
    }

    /// <summary>
    /// Uses InterruptState rather than ChangeState, the same path Shoot uses, which is what makes
    /// CanInterrupt and Current.next meaningful in HitState and ShotState.
    /// </summary>
    public void Hit()
    {
        enemyMachine.InterruptState(EnemyStateEnum.Hit);
    }

    public void Walk()
    {
        // Queued changes and interruptions are dropped first, so that locomotion replaces any
        // pending hit or shot.
        enemyMachine.ClearChangingAndInterrution();
        enemyMachine.ChangeState(EnemyStateEnum.Walk);
    }

    public void Run()
    {
        enemyMachine.ClearChangingAndInterrution();
        enemyMachine.ChangeState(EnemyStateEnum.Run);
    }

    /// <summary>
    /// Empty override: playing a group needs no preparation in this class.
    /// </summary>
    protected override void BeforePlay(GroupName name)
    {
    }

    public void RunAndShoot()
    {
        enemyMachine.ClearChangingAndInterrution();
        enemyMachine.ChangeState(EnemyStateEnum.RunAndShoot);
    }

    /// <summary>
    /// Reverses RunAndShootState's setup on each Animation that has the Spine1 bone. The shoot clip
    /// stops, loses its mixing transform and returns to layer 0 with the default wrap mode. The run
    /// clip is stopped and reset the same way.
    /// </summary>
    public void RunAndAttackEnd()
    {
        Animation[] animations = GetComponentsInChildren<Animation>();
        string strRun2 = rolePrefix + this.strRun2;
        string strCrouchShot = rolePrefix + this.strCrouchShot;
        for (int i = 0; i < animations.Length; i++)
        {
            var a = animations[i];
            var spine1 = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
            // Uses the same Spine1 test as RunAndAttack, so only Animations that were layered are
            // reset.
            if (spine1 == null) continue;

            // This clip name is also the one the CrouchShot group uses, and resetting here returns
            // it to layer 0, its full body and the default wrap mode.
            if (a.GetClip(strCrouchShot) != null)
            {
                a.Stop(strCrouchShot);
                a[strCrouchShot].RemoveMixingTransform(spine1);
                a[strCrouchShot].layer = 0;
                a[strCrouchShot].wrapMode = WrapMode.Default;
            }

            if (a.GetClip(strRun2) != null)
            {
                a.Stop(strRun2);
                a[strRun2].layer = 0;
                a[strRun2].wrapMode = WrapMode.Default;
            }

        }
    }

    public void WalkAndAttack()
    {
        // Despite its name, this only requests WalkAndShoot. The layering itself is done by
        // WalkAndShootState on Enter and on Continue.
        enemyMachine.ClearChangingAndInterrution();
        enemyMachine.ChangeState(EnemyStateEnum.WalkAndShoot);
    }

    /// <summary>
    /// Mirror of RunAndAttackEnd for the walk clip, called from WalkAndShootState's Pause and Exit.
    /// </summary>
    public void WalkAndAttackEnd()
    {
        Animation[] animations = GetComponentsInChildren<Animation>();
        string strWalk = rolePrefix + this.strWalk;
        string strCrouchShot = rolePrefix + this.strCrouchShot;
        for (int i = 0; i < animations.Length; i++)
        {
            var a = animations[i];
            var spine1 = a.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
            if (spine1 == null) continue;

            if (a.GetClip(strCrouchShot) != null)
            {
                a.Stop(strCrouchShot);
                a[strCrouchShot].RemoveMixingTransform(spine1);
                a[strCrouchShot].layer = 0;
                a[strCrouchShot].wrapMode = WrapMode.Default;
            }

            if (a.GetClip(strWalk) != null)
            {
                a.Stop(strWalk);
                a[strWalk].layer = 0;
                a[strWalk].wrapMode = WrapMode.Default;
            }

        }
    }

    public void StandAim()
    {
        // Unlike Walk or Run, this and the other plain changes below do not clear queued changes
        // first.
        enemyMachine.ChangeState(EnemyStateEnum.Stand);
    }

    public void Idle()
    {
        enemyMachine.ChangeState(EnemyStateEnum.Idle);
    }


    public void CrouchAim()
    {
        enemyMachine.ChangeState(EnemyStateEnum.Crouch);
    }

    public void HideCrouch()
    {
        enemyMachine.ChangeState(EnemyStateEnum.HideCrouch);
    }

    public void Aim()
    {
        enemyMachine.ChangeState(EnemyStateEnum.Aim);
    }

    public void Dead()
    {
        // Every clip is set to hold its last frame before the change, and then queued changes and
        // interruptions are dropped so that Dead is the state requested.
        ChangeAllWrapMode(WrapMode.ClampForever);
        enemyMachine.ClearChangingAndInterrution();
        enemyMachine.ChangeState(EnemyStateEnum.Dead);
    }

    /// <summary>
    /// 是否已经死亡了
    /// </summary>
    /// <returns></returns>
    public bool IsDead()
    {
        // Reads the machine's current state, not currentEnum, so it is true whenever Dead is the
        // current state.
        return enemyMachine.CurrentEnum == EnemyStateEnum.Dead;
    }

    public void Shoot()
    {
        // Shooting interrupts the current state the same way a hit does, and ShotState then picks
        // the crouch or stand shot.
        enemyMachine.InterruptState(EnemyStateEnum.Shot);
    }


    #endregion
}
