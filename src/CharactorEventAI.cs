/*
 * Drives one level entity through a script of events. SetLevelEntity converts the stored events
 * and starts a coroutine that runs a first event, then the list, repeating the list while
 * eventLoop is set. Each event calls a virtual handler, and movement events wait frame by frame
 * until IsGetDestination reports arrival; sub-events run nested lists in loops. Signal records
 * strings that WaitSignal events and sub-event terminal signals check. Dead sets isDead, which
 * every loop and wait checks, so the script stops at its next check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.LevelEditor;

/// <summary>
/// Runs a level entity's events one after another and calls the handler of each event type;
/// subclasses override the handlers to move, animate and shoot.
/// </summary>
public abstract class CharactorEventAI : MonoBehaviour
{
    [HideInInspector]
    public bool isDead;

    [HideInInspector]
    public bool isAttack;

    [HideInInspector]
    public JsonLevelEntity entityJson;

    [HideInInspector]
    public bool IsMoving;

    /// <summary>
    /// The entity's own events, rebuilt from entityJson on each SetLevelEntity call.
    /// </summary>
    private List<BfEvent> events = new List<BfEvent>();

    /// <summary>
    /// Every signal heard so far. A signal heard before its wait still counts.
    /// </summary>
    private List<string> signals = new List<string>();

    /// <summary>
    /// Warning sign shown over a mission target; it is hidden on death.
    /// </summary>
    private GameObject roleWarn;

    /// <summary>
    /// firstEvent runs once before the entity's own events, which repeat when eventLoop is set.
    /// </summary>
    public virtual void SetLevelEntity(JsonLevelEntity entityJson, BfEvent firstEvent)
    {
        this.entityJson = entityJson;

        // Clearing first keeps events from an earlier setup from running again.
        events.Clear();
        if (entityJson.events != null)
        {
            for (int i = 0; i < entityJson.events.Length; i++)
            {
                events.Add(entityJson.events[i].ToBfEvent());
            }
        }

        // firstEvent must not be null, because RunEventC reads its eventType.
        StartCoroutine(RunEventsC(firstEvent));
    }

    public void Signal(string signal)
    {
        // Duplicates are dropped, and signals are never removed, so a signal once heard stays true
        // for every later wait.
        if (!signals.Contains(signal))
        {
            signals.Add(signal);
        }
    }

    IEnumerator RunEventsC(BfEvent firstEvent)
    {
        // Lets Start run before the first handler.
        yield return null;

        yield return StartCoroutine(RunEventC(firstEvent));

        do
        {
            // The death check between events ends the list early; an event that is already running
            // stops at its own checks.
            for (int i = 0; i < events.Count && !isDead; i++)
            {
                yield return StartCoroutine(RunEventC(events[i]));
            }
            // One frame per pass keeps a looping list of instant events from spinning forever
            // within a single frame.
            yield return null;
        } while (entityJson.eventLoop && !isDead);
    }

    IEnumerator RunEventC(BfEvent ent)
    {
        if (isDead)
        {
            yield break;
        }

        // Event types not handled here do nothing except the delay below.
        switch (ent.eventType)
        {
            case BfEventType.Walk:
                Walk(ent);
                // The base IsGetDestination is always true, so without an override this wait ends
                // at once.
                yield return StartCoroutine(WaitDestinationC());
                // Death during the walk skips WalkEnd and Idle, leaving the flags as Dead set
                // them.
                if (isDead) yield break;
                WalkEnd();
                Idle(ent);
                break;
            case BfEventType.Run:
                Run(ent);
                yield return StartCoroutine(WaitDestinationC());
                if (isDead) yield break;
                WalkEnd();
                Idle(ent);
                break;
            case BfEventType.WalkAndAttack:
                WalkAndAttack(ent);
                yield return StartCoroutine(WaitDestinationC());
                if (isDead) yield break;
                WalkEnd();
                // The attack variants end with their own end handler instead of Idle, which in the
                // base class would clear isAttack.
                WalkAndAttackEnd(ent);
                break;
            case BfEventType.RunAndAttack:
                RunAndAttack(ent);
                yield return StartCoroutine(WaitDestinationC());
                if (isDead) yield break;
                WalkEnd();
                RunAndAttackEnd(ent);
                break;
            case BfEventType.Attack:
                // Attack only sets the flag and returns at once; the next event follows in the
                // same frame unless a delay is set.
                Attack(ent);
                break;
            case BfEventType.StopAttack:
                isAttack = false;
                break;
            case BfEventType.Delay:
                Delay(ent);
                break;
            case BfEventType.WaitSignal:
                // A signal heard before this event lets it pass at once; death also ends the wait.
                while (!isDead && !signals.Contains(ent.waitSignal))
                {
                    yield return null;
                }
                break;
            case BfEventType.Aim:
                Aim(ent);
                break;
            case BfEventType.MissionFail:
                SingletonMonoBehaviour<LevelMissionManager>.Instance.MissionFail(new FailParm(FailedText.EnemyArrivedBombsite));
                break;
            case BfEventType.MissileAttack:
                MissileAttack(ent);
                break;
            case BfEventType.Crouch:
                Crouch(ent);
                break;
            case BfEventType.Stand:
                Stand(ent);
                break;
            case BfEventType.CrouchHide:
                CrouchHide(ent);
                break;
            case BfEventType.TransformTo:
                TransformTo(ent);
                break;
            case BfEventType.SubEvent:
                // The nested events run inside this one, so their delays and waits hold up the
                // outer list.
                yield return StartCoroutine(RunSubEventC(ent.subEvent));
                break;
        }

        // The delay follows every event type, WaitSignal and sub-events included; delaySeconds is
        // a double cast to float.
        if (ent.delaySeconds > 0 && !isDead)
        {
            yield return new WaitForSeconds((float)ent.delaySeconds);
        }
    }

    /// <summary>
    /// Repeats the sub-events loopTime times (for ever when loopTime is 0 or less), stopping early
    /// once the terminal signal has been heard.
    /// </summary>
    IEnumerator RunSubEventC(LevelSubEvent subEvent)
    {
        // Both conditions are checked before each pass and before each event, so a terminal signal
        // stops the loop between events, not inside one. Example: loopTime 3 with events a and b
        // runs a b a b a b; loopTime 0 repeats until death or the signal.
        for (int n = 0; (subEvent.loopTime <= 0 || n < subEvent.loopTime) && !isDead && !IsTerminated(subEvent); n++)
        {
            for (int i = 0; i < subEvent.events.Length && !isDead && !IsTerminated(subEvent); i++)
            {
                yield return StartCoroutine(RunEventC(subEvent.events[i]));
            }
            // Same one-frame pause as in RunEventsC, needed here because loopTime 0 can loop
            // forever.
            yield return null;
        }
    }

    bool IsTerminated(LevelSubEvent subEvent)
    {
        // A null or empty terminal signal never ends the loop.
        return !string.IsNullOrEmpty(subEvent.terminalSignal) && signals.Contains(subEvent.terminalSignal);
    }

    IEnumerator WaitDestinationC()
    {
        while (!isDead && !IsGetDestination())
        {
            yield return null;
        }
    }

    public virtual void Walk(BfEvent ent)
    {
        IsMoving = true;
        isAttack = false;
    }

    public virtual void Run(BfEvent ent)
    {
        IsMoving = true;
        isAttack = false;
    }

    public virtual void WalkEnd()
    {
        IsMoving = false;
    }

    /// <summary>
    /// Resumes movement without touching isAttack, unlike Walk and Run, which clear it.
    /// </summary>
    public virtual void ContinueMove()
    {
        IsMoving = true;
    }

    public virtual void Idle(BfEvent ent)
    {
        isAttack = false;
    }

    public virtual void Crouch(BfEvent ent)
    {
    }

    public virtual void CrouchHide(BfEvent ent)
    {
    }

    public virtual void Stand(BfEvent ent)
    {
    }

    public virtual void Attack(BfEvent ent)
    {
        isAttack = true;
    }

    public virtual void Aim(BfEvent ent)
    {
    }

    public virtual void MissileAttack(BfEvent ent)
    {
    }

    public virtual void Delay(BfEvent ent)
    {
    }

    public virtual void TransformTo(BfEvent ent)
    {
        // Moves instantly to the target's pose; nothing waits for arrival.
        transform.position = ent.moveTarget.position;
        transform.rotation = ent.moveTarget.rotation;
    }

    public virtual void RunAndAttack(BfEvent ent)
    {
    }

    public virtual void RunAndAttackEnd(BfEvent ent)
    {
    }

    public virtual void WalkAndAttack(BfEvent ent)
    {
    }

    public virtual void WalkAndAttackEnd(BfEvent ent)
    {
    }

    public virtual void Hitted()
    {
    }

    /// <summary>
    /// Stops the events and counts the kill when the level needs this entity dead.
    /// </summary>
    public virtual void Dead()
    {
        // Setting isDead first stops the event coroutines at their next check.
        isDead = true;
        isAttack = false;
        IsMoving = false;

        if (roleWarn != null)
        {
            roleWarn.active = false;
        }

        // Only entities whose stored data reports MustKill count toward the kill total.
        if (IsMustKill())
        {
            SingletonMonoBehaviour<LevelMissionManager>.Instance.KillOneEnemy();
        }
    }

    public virtual bool IsGetDestination()
    {
        return true;
    }

    public bool IsDead()
    {
        return isDead;
    }

    public bool IsAttack()
    {
        return isAttack;
    }

    /// <summary>
    /// The player, or the first living entity of the attack target's type; the player when none
    /// is left.
    /// </summary>
    public Transform GetAttackTarget()
    {
        GameObject player = SingletonMonoBehaviour<GlobalReference>.Instance.player;
        // With no entity data, or with the player as the attack target, the player is the target.
        if (entityJson == null || entityJson.attackTarget == EntityType.Player)
        {
            return player.transform;
        }

        List<GameObject> list = jalriNor.Unity.SingletonScript<LevelLoader>.Instance.GetEntities(entityJson.attackTarget);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Destroyed objects compare equal to null under Unity's ==, so they are skipped.
                if (list[i] == null)
                {
                    continue;
                }
                Health health = list[i].GetComponent<Health>();
                // An object without a Health component counts as alive.
                if (health == null || !health.IsDead())
                {
                    return list[i].transform;
                }
            }
        }
        return player.transform;
    }

    /// <summary>
    /// Turns about the vertical axis only, to face the attack target.
    /// </summary>
    public void RotateToTarget()
    {
        Vector3 target = GetAttackTarget().position;
        // Flattening the target to the entity's own height keeps LookAt from tilting it: from
        // (0,0,0), a target at (3,5,4) is faced as (3,0,4).
        target.y = transform.position.y;
        transform.LookAt(target);
    }

    public bool IsMissionTarget()
    {
        return entityJson != null && entityJson.targetMission == TargetMission.Kill;
    }

    public bool IsMustKill()
    {
        return entityJson != null && entityJson.MustKill();
    }

    /// <summary>
    /// Marks an identified mission target with the warning sign, once.
    /// </summary>
    public void SetRoleWarn()
    {
        // Returns early when a sign already exists, the entity is dead, or its mission is not
        // Kill, so each entity gets at most one sign.
        if (roleWarn != null || isDead || !IsMissionTarget())
        {
            return;
        }

        roleWarn = GameObjectHelper.Initiate("UIPanel/identify/danger_warn");
        SingletonMonoBehaviour<WorldObjectUIManager>.Instance.Add(gameObject, roleWarn, new Vector2(0, 2.2f));
    }

    public new EntityType GetType()
    {
        // new hides object.GetType only for calls made through a CharactorEventAI reference;
        // through an object or base-class reference, the System.Type version runs. entityJson must
        // be set, or this throws.
        return entityJson.type;
    }
}
