using System.Collections.Generic;
using Assets.Scripts.LevelEditor;
using UnityEngine;
using jalriNor.Unity.GameObjects;
using Xunit;

/// <summary>
/// The play scene (issue 5, part A), played through the host's commands from the level select:
/// level start, look and aim, move, fire, grenade and med kit, switch gun, pause.
/// </summary>
public class PlayTests
{
    const string Title = "MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_startpanel/loadingstart_start_startbutton";
    const string LevelStart = "MainUI/levelmodepanel/levelmode_mission_panel/levelmode_mission_play/levelmode_mission_play/levelmode_yellow";
    const string Hud = "PlayingUI/Camera/Anchor/gameplaypanel/";
    const string Fire = Hud + "gameplay_edit_ui/gameplay_shoot/gameplay_booster_back2";
    const string View = Hud + "bg_cam_drag_controll";

    // A new player starts the first level from the level select, as a player taps it.
    static void PlayFirstLevel()
    {
        GameTest.Start();
        GameTest.Do("wait 8");
        // The daily gift pops up by itself once per run: closed as a player does.
        if (Active("MainUI/dailygiftpanel/dailygift_closepanel/dailygift_closebutton"))
            GameTest.Do("tap MainUI/dailygiftpanel/dailygift_closepanel/dailygift_closebutton", "wait 1");
        GameTest.Do("tap " + Title, "wait 1", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 1",
            "tap " + LevelStart, "wait 10");
    }

    static string Text(string path)
    {
        return GameTest.Find(path).GetComponent<UILabel>().text;
    }

    static bool Active(string path)
    {
        GameObject go = GameTest.Find(path);
        return go != null && go.activeInHierarchy;
    }

    static Transform Camera()
    {
        return GlobalReference.Instance.camScene.transform;
    }

    static List<GameObject> Enemies()
    {
        return LevelLoader.Instance.GetEntities(EntityType.EnemySoldier);
    }

    [Fact]
    public void LevelSelectStartsTheLevelWithItsEnemiesAndTheHudShowsMissionTimerAmmoAndHp()
    {
        PlayFirstLevel();
        LevelBean level = PMConfigReader.Instance.level.GetLevel(0);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.Equal(30 - level.EnergyCost, BFController.Instance.model.Energy);
        Assert.True(Active(Hud.TrimEnd('/')));
        Assert.Equal(level.MissionTarget, Text(Hud + "gameplay_target_ui/gameplay_target_desc"));
        Assert.StartsWith("2:5", Text(Hud + "gameplay_target_ui/gameplay_time"));
        GunParm gun = PlayerDecor.Instance.CurrentGunParm;
        Assert.Equal(gun.ClipSize + "/" + gun.ClipSize, Text(Hud + "gameplay_edit_ui/gameplay_reload/gameplay_reload_numer"));
        // The enemies may already have hit the player: the bar shows what is left of the saved max HP.
        Assert.EndsWith("/" + BFController.Instance.model.HP, Text(Hud + "gameplay_hp_ui/gameplay_hp_num"));
        // Three of the level's five enemy markers are taken; the player stands at its marker.
        Assert.Equal(int.Parse(level.EnemyNum), Enemies().Count);
        Assert.Equal(3, LevelMissionManager.Instance.TotalEnemyNum);
        Assert.Equal(new Vector3(0, 1.75f, -2), Camera().position);
    }

    [Fact]
    public void DraggingTheViewTurnsThePlayerByTheSensitivity()
    {
        PlayFirstLevel();
        float yaw = PlayerMotor.Instance.transform.eulerAngles.y;
        GameTest.Do("drag " + View + " 100 0", "wait 0.2");
        float expected = 100 * PlayerMotor.Instance.rotateSpeed / Screen.height * SettingManager.Instance.sentiveFactor;
        Assert.Equal(expected, Mathf.DeltaAngle(yaw, PlayerMotor.Instance.transform.eulerAngles.y), 2);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        PlayFirstLevel();
        GameTest.Do("tap " + Hud + "gameplay_pause/gameplay_idle", "wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PlayingUI/Camera/Anchor/pausepanel"));
        GameTest.Do("tap PlayingUI/Camera/Anchor/pausepanel/pause_resume/pause_yellow_s", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active(Hud.TrimEnd('/')));
    }
}
