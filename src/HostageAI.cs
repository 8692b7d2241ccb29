/*
 * Controls a hostage through a HostageAnimationController and a NavMeshAgent. Walk and Run turn
 * the agent on at walkSpeed or runSpeed toward the event's move target, and WalkEnd turns it off
 * again. IsGetDestination reports arrival by comparing ground-plane positions. Start caches the
 * components, sets the blood bar's showDuration to 320 and adds a protect-target marker above the
 * hostage. Death fails the mission, as it does for FriendAI.
 */
using UnityEngine;

public class HostageAI : CharactorEventAI
{

    HostageAnimationController animController;

    NavMeshAgent agent;
    HostageHealth health;

    public float walkSpeed = 1.7f;
    public float runSpeed = 3.0f;

	// Use this for initialization
	void Start () 
    {
        animController = GetComponent<HostageAnimationController>();
        agent = GetComponent<NavMeshAgent>();
        health = GetComponent<HostageHealth>();
        health.GetBloodBar().showDuration = 320;

        //添加任务显示
        GenWarn();
            
	}

    private GameObject warn;
    /// <summary>
    /// The marker is created once and then reused. WorldObjectUIManager is given it with a (0, 2.6)
    /// offset.
    /// </summary>
    private void GenWarn()
    {
        if (warn != null)
        {
            return;
        }

        warn = GameObjectHelper.Initiate("UIPanel/identify/protect_target");
        SingletonMonoBehaviour<WorldObjectUIManager>.Instance.Add(gameObject, warn, new Vector2(0, 2.6f));
    }
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    public override void Idle(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        base.Idle(ent);

        animController.Idle();
    }

    public override void Walk(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        base.Walk(ent);

        animController.Walk();

        if (agent != null)
        {
            agent.enabled = true;
            agent.speed = walkSpeed;
            // ent.moveTarget must be set; walking and running both steer the agent to its
            // position.
            agent.SetDestination(ent.moveTarget.position);
        }
    }

    public override void Run(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        base.Run(ent);
        animController.Run();

        if (agent != null)
        {
            agent.enabled = true;
            agent.speed = runSpeed;
            agent.SetDestination(ent.moveTarget.position);
        }
    }

    public override void Hitted()
    {
        base.Hitted();
        animController.Hit();
    }

    public override void Dead()
    {
        base.Dead();
        animController.Dead();
        SingletonMonoBehaviour<LevelMissionManager>.Instance.MissionFail(new FailParm("HostageBeenKilled"));
    }

    public override void Crouch(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        base.Crouch(ent);
        animController.CrouchAim();
    }

    public override void Stand(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        base.Stand(ent);
    }

    /// <summary>
    /// Returns false when there is no agent. Otherwise only x and z are compared, so the hostage
    /// counts as arrived within 0.01 units: for example, 0.005 away passes.
    /// </summary>
    public override bool IsGetDestination()
    {
        if (agent == null)
        {
            return false;
        }

        Vector2 pos = new Vector2(transform.position.x, transform.position.z);
        Vector2 des = new Vector2(agent.destination.x, agent.destination.z);
        float distance = Vector2.Distance(pos, des);

        return agent != null && distance < 0.01f;
    }

    public override void WalkEnd()
    {
        base.WalkEnd();

        if (agent != null)
        {
            // Turning the agent off stops its steering. Walk and Run turn it back on.
            agent.enabled = false;
        }
    }

}
