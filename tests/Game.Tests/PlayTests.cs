using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.LevelEditor;
using UnityEngine;
using jalriNor.Unity.GameObjects;
using Xunit;
using static GameTest;

/// <summary>
/// The play scene (issue 5, part A), played through the host's commands from the level select:
/// level start, look and aim, move, fire, grenade and med kit, switch gun, pause.
/// </summary>
public class PlayTests
{
    const string Zoom = Hud + "gameplay_edit_ui/gameplay_zoom";
    const string Stick = Hud + "gameplay_edit_ui/gameplay_joystick/gameplay_joystick_back";
    const string Ammo = Hud + "gameplay_edit_ui/gameplay_reload/gameplay_reload_numer";
    const string Pause = "PlayingUI/Camera/Anchor/pausepanel/";
    const string Grenade = Hud + "gameplay_edit_ui/gameplay_grenade/";
    const string MedKit = Hud + "gameplay_edit_ui/gameplay_health_kit/";
    const string BuyBooster = "PlayingUI/Camera/Anchor/buyboosterpanel/";

    // A player who has won level 1 (a star on it and level 2 unlocked, as the win screen saves them) starts
    // the level the level select offers next, level 2: no tutorial there, so every HUD button shows.
    static void PlayAfterAWin(System.Action alsoSaved = null)
    {
        GameTest.ToTitle();
        BFController.Instance.model.SetStarOfLevel(0, 1);
        BFController.Instance.model.UpdateUnlockLevelNum(0);
        if (alsoSaved != null)
            alsoSaved();
        // The starting guns' power is yellow for level 2: the warning's Start goes on.
        GameTest.Do("tap " + Title, "wait 1", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 1",
            "tap " + LevelStart, "wait 1", "tap MainUI/levelwarningpanel/levelwarning_start/levelwarning_buy_back", "wait 10");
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
    public void TheZoomSliderNarrowsTheViewAndSnapsBackBelowItsThreshold()
    {
        PlayFirstLevel();
        GameTest.Do("drag " + Zoom + " 0 150", "wait 1");
        Assert.Equal("0.50x", GameTest.Find(Zoom).GetComponentInChildren<UILabel>().text);
        Assert.Equal(60 - 0.5f * PrefabSingleton<GlobalConfig>.Instance.aimZoomFovMaxOffset, GlobalReference.Instance.camScene.fov, 1);
        // Down to 0.17, under the 0.2 threshold: the slider snaps to no zoom.
        GameTest.Do("drag " + Zoom + " 0 -100", "wait 1");
        Assert.Equal("0.00x", GameTest.Find(Zoom).GetComponentInChildren<UILabel>().text);
        Assert.Equal(60f, GlobalReference.Instance.camScene.fov, 1);
    }

    [Fact]
    public void TheCrosshairTurnsRedOnAnEnemyAndGrowsWhileFiring()
    {
        PlayFirstLevel();
        UISprite cross = GameTest.Find(Hud + "aim_cross").GetComponent<UISprite>();
        int width = cross.width;
        AimAt(Head(Enemies()[0]));
        Assert.Equal(Color.red, cross.color);
        GameTest.Do("press " + Fire, "wait 0.1");
        Assert.True(cross.width > width);
        GameTest.Do("release " + Fire, "drag " + View + " 400 0", "wait 0.5");
        Assert.Equal(Color.green, cross.color);
    }

    [Fact]
    public void TheJoystickMovesThePlayerAndCrouchAndJumpWork()
    {
        PlayFirstLevel();
        // The tutorial shows the joystick, crouch and jump after the first shot.
        GameTest.Do("press " + Fire, "release " + Fire, "wait 1");
        Vector3 start = PlayerMotor.Instance.transform.position;
        // The dynamic joystick (the default) takes a touch in the left third of the screen only.
        GameTest.Do("press " + Stick, "drag " + Stick + " 0 100", "wait 1", "release " + Stick);
        Assert.Equal(start, PlayerMotor.Instance.transform.position);
        GameTest.Do("press " + Stick + " 200 200", "drag " + Stick + " 0 100", "wait 1", "release " + Stick);
        Assert.Equal(start.z + PlayerMotor.Instance.moveSpeed, PlayerMotor.Instance.transform.position.z, 0);
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_couch_stand/gameplay_booster_back", "wait 1");
        Assert.True(PlayerMovementEffect.Instance.IsCrouched);
        Assert.True(Active(Hud + "gameplay_edit_ui/gameplay_couch_stand/gameplay_stand"));
        Assert.True(Camera().position.y < start.y);
        float y = PlayerMotor.Instance.transform.position.y;
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_jump/gameplay_booster_back", "wait 0.3");
        Assert.True(PlayerMotor.Instance.transform.position.y > y);
        GameTest.Do("wait 1");
        Assert.Equal(y, PlayerMotor.Instance.transform.position.y, 2);
        // The hands' walk loop (a second long, as the art's: here a clip lasts to its last event) plays while the
        // stick is held; letting go of the stick plays the idle, and the walk is no longer playing.
        HandAnimationController hands = HandAnimationController.Instance;
        Animation handsAnimation = hands.GetComponent<Animation>();
        handsAnimation.GetClip("handsFP01_assault01_walk").AddEvent(new AnimationEvent { time = 1, messageOptions = SendMessageOptions.DontRequireReceiver });
        GameTest.Do("press " + Stick + " 200 200", "drag " + Stick + " 0 100", "wait 0.5");
        Assert.True(handsAnimation["handsFP01_assault01_walk"].enabled);
        GameTest.Do("release " + Stick, "wait 2");
        Assert.False(hands.IsPlaying(AnimGroup.Walk));
    }

    [Fact]
    public void HoldingFireShootsAtTheGunsRateSpendsAmmoAndReloadsWhenEmptyOrOnReload()
    {
        PlayFirstLevel();
        GunParm gun = PlayerDecor.Instance.CurrentGunParm;
        GameTest.Do("press " + Fire, "wait 2", "release " + Fire);
        int shots = LevelMissionManager.Instance.TotalShotNum;
        Assert.InRange(shots, (int)(2 / gun.FireSpeed) - 1, (int)(2 / gun.FireSpeed) + 1);
        Assert.Equal((gun.ClipSize - shots) + "/" + gun.ClipSize, Text(Ammo));
        // The reload runs the hands' reload animation (blank art: its clip has no length, so it ends at once),
        // and the clip is full once its end callback has run. Its sound, given 1.5 times the reload's length
        // (blank art has none), plays 1.5 times as fast, so that it ends with the reload.
        AudioClip sound = SoundManager.Instance.GetAudio(gun.reloadSound.name);
        typeof(AudioClip).GetProperty("length").SetValue(sound, gun.ReloadTime * 1.5f);
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_reload/gameplay_reload_back", "wait 0.1");
        AudioSource played = System.Array.Find(Object.FindObjectsOfType<AudioSource>(), s => s.clip == sound);
        Assert.Equal(1.5f, played.pitch, 3);
        Assert.True(played.isPlaying);
        GameTest.Do("wait 0.9");
        Assert.False(HandAnimationController.Instance.IsReloading());
        Assert.Equal(gun.ClipSize + "/" + gun.ClipSize, Text(Ammo));
        // Shot by shot to the last round: the gun reloads by itself.
        for (int i = 1; i < gun.ClipSize; i++)
            GameTest.Do("press " + Fire, "release " + Fire, "wait " + gun.FireSpeed.ToString(CultureInfo.InvariantCulture));
        Assert.Equal("1/" + gun.ClipSize, Text(Ammo));
        GameTest.Do("press " + Fire, "release " + Fire, "wait 1");
        Assert.Equal(shots + gun.ClipSize, LevelMissionManager.Instance.TotalShotNum);
        Assert.Equal(gun.ClipSize + "/" + gun.ClipSize, Text(Ammo));
    }

    [Fact]
    public void AHeadShotDoesTheDamageTimesTheHeadFactorAndKillsTheEnemy()
    {
        PlayFirstLevel();
        GameObject enemy = Enemies()[0];
        EnemyHealth health = enemy.GetComponent<EnemyHealth>();
        int misses = 0;
        while (!health.IsDead() && misses < 10)
        {
            AimAt(Head(enemy));
            GameTest.Do("press " + Fire, "release " + Fire, "wait 0.5");
            misses++;
        }
        Assert.True(health.IsDead());
        Assert.Equal(1, LevelMissionManager.Instance.HeadHitNum);
        Assert.Equal(misses, LevelMissionManager.Instance.TotalShotNum);
        Assert.Equal(1, LevelMissionManager.Instance.TotalDeadEnemyNum);
    }

    [Fact]
    public void PauseStopsTimeItsSettingsAreSavedAndTheStaticJoystickTakesATouchOnItself()
    {
        PlayFirstLevel();
        GameTest.Do("tap " + Hud + "gameplay_pause/gameplay_idle", "wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        // Level 1 without a star: no Exit.
        Assert.False(Active(Pause + "pause_exit"));
        GameTest.Do("tap " + Pause + "pause_music_checkbox/pause_setting_off", "tap " + Pause + "pause_sfx_checkbox/pause_setting_off",
            "tap " + Pause + "pause_notification_checkbox/pause_setting_off");
        BFSetting setting = BFController.Instance.model.Setting;
        Assert.False(setting.ToggleMusic);
        Assert.False(setting.ToggleSfx);
        Assert.True(setting.ToggleStaticJoystick);
        Assert.False(JoyStick.Instance.isDynamic);
        const string Sensitivity = Pause + "pause_setting_progressbar/pause_setting_progressbar_back";
        float before = Find(Sensitivity).GetComponent<UISlider>().value;
        GameTest.Do("drag " + Sensitivity + " -20 0");
        Assert.Equal(before - 0.2f, setting.Sensitive, 3);
        GameTest.Do("tap " + Pause + "pause_resume/pause_yellow_s", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        GameTest.Do("press " + Fire, "release " + Fire, "wait 1");
        Vector3 start = PlayerMotor.Instance.transform.position;
        GameTest.Do("press " + Stick, "drag " + Stick + " 100 0", "wait 1", "release " + Stick);
        Assert.Equal(start.x + PlayerMotor.Instance.moveSpeed, PlayerMotor.Instance.transform.position.x, 0);

        // The next start shows the saved sensitivity on the settings screen.
        Restart();
        GameTest.Do("wait 8");
        CloseDailyGift();
        GameTest.Do("tap MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_setting", "wait 0.5");
        Assert.Equal(before - 0.2f, Find("MainUI/settingpanel/setting_progressbar/setting_progressbar_back").GetComponent<UISlider>().value, 3);
    }

    [Fact]
    public void BeingHitShakesTheCameraBackToItsRestPitchSoTheNextShotsRecoilStaysSmall()
    {
        PlayFirstLevel();
        // The enemies hit the player within a few seconds; a second later the hit shake has ended at the rest pitch (-1 degree).
        for (int i = 0; i < 100 && PlayerHealth.Instance.CurrentHealth == BFController.Instance.model.HP; i++)
            GameTest.Do("wait 0.1");
        GameTest.Do("wait 1");
        Assert.True(PlayerHealth.Instance.CurrentHealth < BFController.Instance.model.HP);
        GameTest.Do("press " + Fire, "wait 1", "release " + Fire);
        Assert.InRange(Mathf.DeltaAngle(0, Camera().localEulerAngles.x), -8f, 0f);
    }

    [Fact]
    public void TheGrenadeButtonTakesAGrenadeThatFireThrowsAndItsBlastKillsTheEnemiesAroundWhereItHits()
    {
        PlayAfterAWin();
        Assert.Equal("3", Text(Grenade + "gameplay_num_slow"));
        GameObject enemy = Enemies()[0];
        // At the chest: the grenade flies from the eye and falls a little on the way.
        AimAt(Head(enemy) + Vector3.down * 0.45f);
        GameTest.Do("tap " + Grenade + "gameplay_booster_back", "wait 0.5");
        Assert.Equal(PlayerDecor.EquipGunType.Grenade, PlayerDecor.Instance.GunType);
        GameTest.Do("press " + Fire, "release " + Fire, "wait 0.7");
        // It leaves the hand after 0.5 s; while it flies the player switches back to his gun, and stands 4 m to the
        // side of the enemy: inside the blast, which does not hurt him.
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_switch_gun/gameplay_booster_back");
        PlayerMotor.Instance.transform.position = enemy.transform.position + new Vector3(4, 1.75f, 0);
        GameTest.Do("wait 2");
        // Both enemies of the wave, 3 m apart, are in the blast.
        Assert.True(enemy.GetComponent<EnemyHealth>().IsDead());
        Assert.True(PlayerHealth.Instance.CurrentHealth > 0);
        Assert.Equal(2, LevelMissionManager.Instance.TotalDeadEnemyNum);
        Assert.Equal("2", Text(Grenade + "gameplay_num_slow"));
        Assert.Equal(2, BFController.Instance.model.Props.NumGrenade);
    }

    [Fact]
    public void TheMedKitHealsHalfTheMaxHpOnceHurtAndSpendsOneKit()
    {
        PlayAfterAWin();
        // An enemy's hit of 60, as SoldierAI lands one: 40 left, healed by half the max, 50.
        PlayerHealth.Instance.Hit();
        PlayerHealth.Instance.Damage(60, null);
        GameTest.Do("tap " + MedKit + "gameplay_booster_back");
        Assert.Equal("90/100", Text(Hud + "gameplay_hp_ui/gameplay_hp_num"));
        Assert.Equal("2", Text(MedKit + "gameplay_num_pirece"));
        Assert.Equal(2, BFController.Instance.model.Props.NumMedKit);
        // Healing stops at the max; at full HP a tap spends nothing.
        GameTest.Do("tap " + MedKit + "gameplay_booster_back");
        Assert.Equal("100/100", Text(Hud + "gameplay_hp_ui/gameplay_hp_num"));
        GameTest.Do("tap " + MedKit + "gameplay_booster_back");
        Assert.Equal("1", Text(MedKit + "gameplay_num_pirece"));
    }

    [Fact]
    public void WithNoGrenadeLeftTheButtonAndTheFireButtonOpenTheBuyBoosterScreen()
    {
        PlayAfterAWin();
        // The last grenade: taken and thrown; the hand takes up the next one, which is not there.
        BFController.Instance.model.Props.ChangeGrenade(-2);
        GameTest.Do("tap " + Grenade + "gameplay_booster_back", "wait 0.5", "press " + Fire, "release " + Fire, "wait 2");
        Assert.Equal(0, BFController.Instance.model.Props.NumGrenade);
        Assert.True(Active(Grenade + "gameplay_booster_plus"));
        Assert.False(Active(Grenade + "gameplay_num_slow"));
        GameTest.Do("press " + Fire, "wait 0.5");
        Assert.True(Active(BuyBooster.TrimEnd('/')));
        Assert.Equal("GRENADE", Text(BuyBooster + "buybooster_title_booster"));
        Assert.Equal(0f, Time.timeScale);
        GameTest.Do("release " + Fire, "tap " + BuyBooster + "buybooster_closepanel/buybooster_closebutton", "wait 0.5");
        Assert.False(Active(BuyBooster.TrimEnd('/')));
        GameTest.Do("tap " + Grenade + "gameplay_booster_back", "wait 0.5");
        Assert.True(Active(BuyBooster.TrimEnd('/')));

        // Without the cash for it, Buy leads through the no-currency screen to the play scene's shop, on its cash
        // packs; there the top bar's gold button stays in the play scene's screens.
        BFModel.Cash = 0;
        const string Shop = "PlayingUI/Camera/Anchor/currencyspanel/";
        GameTest.Do("tap " + BuyBooster + "buybooster_bucks_buy/buybooster_buy_back", "wait 1",
            "tap PlayingUI/Camera/Anchor/nocurrencypanel/nocurrency_buy/nocurrency_buy_d0", "wait 1");
        Assert.Equal(PlayingUIManager.UI_CURRENCY, PlayingUIManager.Instance.CurrentStateKey);
        Assert.False(Active(Shop + "gemspanel"));
        GameTest.Do("tap PlayingUI/Camera/Anchor/wintopbar/levelmode_topbar/gems_gemsbar/gems_bucks_back", "wait 1");
        Assert.Equal(PlayingUIManager.UI_CURRENCY, PlayingUIManager.Instance.CurrentStateKey);
    }

    [Fact]
    public void SwitchGunTakesThePistolWithItsOwnAmmoAndUpgradedClipAndBackTheSniperWithItsAmmo()
    {
        // The pistol's clip upgraded twice (the upgrade screen's step): 12 rounds instead of 8.
        PlayAfterAWin(() =>
        {
            BFController.Instance.model.Weapon.UpgradeLevel("Weapon_1", UIWeaponState.GunComponentType.ClipSize);
            BFController.Instance.model.Weapon.UpgradeLevel("Weapon_1", UIWeaponState.GunComponentType.ClipSize);
        });
        GameTest.Do("press " + Fire, "release " + Fire, "wait 0.5");
        Assert.Equal("9/10", Text(Ammo));
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_switch_gun/gameplay_booster_back", "wait 1");
        Assert.True(PlayerDecor.Instance.IsPistol);
        // Its full upgraded clip is not reloaded.
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_reload/gameplay_reload_back");
        Assert.False(FireButtonHandler.Instance.isReload);
        // Held for a second, the pistol fires once.
        GameTest.Do("press " + Fire, "wait 1", "release " + Fire, "wait 0.5");
        Assert.Equal("11/12", Text(Ammo));
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_switch_gun/gameplay_booster_back", "wait 1");
        Assert.Equal(PlayerDecor.EquipGunType.G28, PlayerDecor.Instance.GunType);
        GameTest.Do("press " + Fire, "release " + Fire, "wait 0.5");
        Assert.Equal("8/10", Text(Ammo));
        Assert.Equal(3, LevelMissionManager.Instance.TotalShotNum);
    }
}
