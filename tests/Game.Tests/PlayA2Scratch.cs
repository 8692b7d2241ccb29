using System.IO;
using System.Globalization;
using UnityEngine;
using Xunit;

public class PlayA2Scratch
{
    static void Log(string s) { File.AppendAllText("/tmp/playa2/log.txt", s + "\n"); }
    const string Hud = "PlayingUI/Camera/Anchor/gameplaypanel/";
    const string Fire = Hud + "gameplay_edit_ui/gameplay_shoot/gameplay_booster_back2";
    const string View = Hud + "bg_cam_drag_controll";

    static void Play()
    {
        File.WriteAllText("/tmp/playa2/log.txt", "");
        GameTest.Start();
        GameTest.Do("wait 8");
        if (GameTest.Find("MainUI/dailygiftpanel/dailygift_closepanel/dailygift_closebutton") is GameObject g && g.activeInHierarchy)
            GameTest.Do("tap MainUI/dailygiftpanel/dailygift_closepanel/dailygift_closebutton", "wait 1");
        GameTest.Do("tap MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_startpanel/loadingstart_start_startbutton", "wait 1", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 1",
            "tap MainUI/levelmodepanel/levelmode_mission_panel/levelmode_mission_play/levelmode_mission_play/levelmode_yellow", "wait 10");
    }
    static void AimAt(Vector3 point)
    {
        Transform cam = GlobalReference.Instance.camScene.transform;
        Vector3 d = point - cam.position;
        float yaw = Mathf.DeltaAngle(cam.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
        float pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg + Mathf.DeltaAngle(0, cam.eulerAngles.x);
        float factor = PlayerMotor.Instance.rotateSpeed / Screen.height * SettingManager.Instance.sentiveFactor;
        GameTest.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", View, yaw / factor, pitch / factor));
    }

    [Fact]
    public void Shoot()
    {
        Play();
        var e = LevelLoader.Instance.GetEntities(Assets.Scripts.LevelEditor.EntityType.EnemySoldier)[0];
        var hp = e.GetComponent<EnemyHealth>();
        Transform head = e.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
        foreach (var c in e.GetComponentsInChildren<Collider>()) if (c.GetComponent<EnemyColliderReceiver>().organ == GlobalConfig.BodyOrgan.Head) head = c.transform;
        GunParm gun = PlayerDecor.Instance.CurrentGunParm;
        Log("gun " + gun.Damage + " clip " + gun.ClipSize + " rate " + gun.FireSpeed + " type " + PlayerDecor.Instance.GunType + " smin " + gun.minAimShotFactor + " smax " + gun.maxAimShotFactor);
        for (int i = 0; i < 10 && !hp.IsDead(); i++)
        {
            AimAt(head.GetComponent<Collider>().bounds.center);
            Log("aim color " + GameTest.Find(Hud + "aim_cross").GetComponent<UISprite>().color + " lock " + BallisticController.Instance.IsLockEnemy);
            GameTest.Do("press " + Fire, "release " + Fire, "wait 0.5");
            Log("shot " + i + " hp " + hp.CurrentHealth + " heads " + LevelMissionManager.Instance.HeadHitNum + " shots " + LevelMissionManager.Instance.TotalShotNum + " dead " + LevelMissionManager.Instance.TotalDeadEnemyNum + " ammo " + GameTest.Find(Hud + "gameplay_edit_ui/gameplay_reload/gameplay_reload_numer").GetComponent<UILabel>().text + " enemy " + e.transform.position);
        }
        foreach (var t in Object.FindObjectsOfType<UILabel>()) if (t.gameObject.activeInHierarchy && (t.text.Contains("SHOT") )) Log("label " + t.name + " " + t.text);
        Log("headshot objs " + (GameObject.Find("HeadShot") != null));
    }
}
