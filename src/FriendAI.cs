/*
 * A SoldierAI for friendly characters: the blood bar's showDuration is set to 120, and the mission
 * fails with "HostageBeenKilled" when it dies.
 */
using UnityEngine;
using Assets.Scripts.LevelEditor;

public class FriendAI : SoldierAI {
    private Health friendHealth;

    protected override void Init()
    {
        base.Init();
        friendHealth = GetComponent<Health>();
        friendHealth.GetBloodBar().showDuration = 2 * 60;
    }

    public override void Dead()
    {
        base.Dead();
        SingletonMonoBehaviour<LevelMissionManager>.Instance.MissionFail(new FailParm("HostageBeenKilled"));
    }
}
