/*
 * Flies an enemy helicopter toward a target by setting the key flags of a HelicopterEngine whose
 * physics is switched off at Init. Each Update, while a target is set and the helicopter is alive,
 * the target is converted into local space and each axis drives one pair of flags. Event handlers
 * forward to EnemyHelicBehavior. A missile attack also ends the mission as a player death once the
 * rocket's flight time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.LevelEditor;

public class HelicEngine : VehicleEngine
{
    private EnemyHelicBehavior behavior;
    private Transform target;
    private HelicopterEngine engine;

    protected override void Init()
    {
        base.Init();
        deadRemoveTime = 6;
        behavior = GetComponent<EnemyHelicBehavior>();
        engine = GetComponent<HelicopterEngine>();
        engine.SetPhysical(false);
        audio.Stop();
    }

    private void Update()
    {
        if (target != null && !isDead)
        {
            // For example, a target at local (-3, 0.5, 10) sets spinLeft, clears both vertical
            // flags and sets spinForward.
            Vector3 relative = transform.InverseTransformPoint(new Vector3(target.position.x, target.position.y, target.position.z));
            AdjustX(relative);
            AdjustY(relative);
            AdjustZ(relative);
        }
    }

    private void AdjustZ(Vector3 pos)
    {
        if (this.GetSign(pos.z) == Sign.Positive)
        {
            engine.keyboard.spinForward = true;
            engine.keyboard.spinBack = false;
        }
        else if (this.GetSign(pos.z) == Sign.Negative)
        {
            engine.keyboard.spinForward = false;
            engine.keyboard.spinBack = true;
        }
        else
        {
            engine.keyboard.spinForward = false;
            engine.keyboard.spinBack = false;
        }
    }

    private void AdjustY(Vector3 pos)
    {
        if (this.GetSign(pos.y) == Sign.Positive)
        {
            engine.keyboard.accUp = true;
            engine.keyboard.accDown = false;
        }
        else if (this.GetSign(pos.y) == Sign.Negative)
        {
            engine.keyboard.accUp = false;
            engine.keyboard.accDown = true;
        }
        else
        {
            engine.keyboard.accUp = false;
            engine.keyboard.accDown = false;
        }
    }

    private void AdjustX(Vector3 pos)
    {
        if (this.GetSign(pos.x) == Sign.Positive)
        {
            engine.keyboard.spinRight = true;
            engine.keyboard.spinLeft = false;
        }
        else if (this.GetSign(pos.x) == Sign.Negative)
        {
            engine.keyboard.spinRight = false;
            engine.keyboard.spinLeft = true;
        }
        else
        {
            engine.keyboard.spinRight = false;
            engine.keyboard.spinLeft = false;
        }
    }

    enum Sign { Negative, Equal, Positive };

    private Sign GetSign(float value)
    {
        // Dead zone of 1 unit per axis: a value of 0.8 counts as Equal and clears both flags of
        // that pair, so the helicopter stops pushing on an axis once it is within 1 unit.
        float filter = 1f;
        if (value < -filter)
        {
            return Sign.Negative;
        }
        if (value > filter)
        {
            return Sign.Positive;
        }
        return Sign.Equal;
    }

    public override void Walk(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        this.target = ent.moveTarget;
        PlayBgMusic();
        base.Walk(ent);
    }

    private void PlayBgMusic()
    {
        audio.Play();
    }

    public override void Run(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        this.target = ent.moveTarget;
        PlayBgMusic();
        // Run and Attack reach the base and the behavior only while engine physics is off; Walk
        // forwards unconditionally.
        if (!engine.openPhysical)
        {
            base.Run(ent);
        }
    }

    public override void Attack(BfEvent ent)
    {
        base.Attack(ent);
        if (!engine.openPhysical)
        {
            behavior.Attack();
        }
    }

    public override void Aim(BfEvent ent)
    {
        base.Aim(ent);
        // Aim is forwarded whatever the physics mode, unlike Attack.
        behavior.Aim();
    }


    public override void MissileAttack(BfEvent ent)
    {
        base.MissileAttack(ent);
        behavior.MissileAttack();
        StartCoroutine(FailureC());
    }

    public override void Dead()
    {
        base.Dead();
    }

    IEnumerator FailureC()
    {
        // Waits the same twice rpgFlyTime as the rocket's tween, then sets isDead, which halts
        // steering in Update. Failure is raised only if the mission has neither succeeded nor
        // already failed.
        yield return new WaitForSeconds(RPGAI.rpgFlyTime * 2);
        isDead = true;
        if (!SingletonMonoBehaviour<LevelMissionManager>.Instance.IsSucceed() && !SingletonMonoBehaviour<LevelMissionManager>.Instance.IsFail())
        {
            PlayerHealth.Instance.DeadAnimation();
            SingletonMonoBehaviour<LevelMissionManager>.Instance.MissionFail(new FailParm("PlayerDead"));
        }
    }
}
