using System.Collections.Generic;
using Assets.Scripts.LevelEditor;
using UnityEngine;
using Xunit;
using static GameTest;

/// <summary>
/// The play scene (issue 5, part B), played through the host's commands: enemies fight back, the
/// mission's end, after the mission, training, wave levels, the playing tutorial.
/// </summary>
public class MissionTests
{
    const string WinLose = "PlayingUI/Camera/Anchor/winlosepanel/";

    // The store's free training, as a player reaches it from the title.
    static void StartFreeTraining()
    {
        GameTest.ToTitle();
        GameTest.Do("tap " + Title, "wait 1", "tap MainUI/mainpanel/main_skinpanel/main_skinbutton", "wait 1",
            "tap MainUI/storepanel/store_max_hp/store_free_training_button/store_green", "wait 10");
    }

    static List<GameObject> Living(EntityType type)
    {
        List<GameObject> living = new List<GameObject>();
        foreach (GameObject e in LevelLoader.Instance.GetEntities(type))
            if (e != null && !e.GetComponent<EnemyHealth>().IsDead())
                living.Add(e);
        return living;
    }

    // Shoots the living enemy soldiers one after another, at most the given number of shots.
    static void ShootEnemies(int kills)
    {
        int dead = LevelMissionManager.Instance.TotalDeadEnemyNum;
        for (int n = 0; n < 60 && LevelMissionManager.Instance.TotalDeadEnemyNum < dead + kills; n++)
            ShootAt(Head(Living(EntityType.EnemySoldier)[0]));
    }

    // A level the new player has not unlocked yet, entered as the level select enters it.
    static void StartLevel(int levelId, float wait = 10)
    {
        GameTest.Start();
        GameTest.Do("wait 8");
        jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.SetSceneParam("Loading", new Manager.MySceneParm(levelId, false));
        jalriNor.Unity.SingletonScript<brinenor.scene.SceneSwitcher>.Instance.EnterScene("Loading");
        GameTest.Do("wait " + wait);
    }

    [Fact]
    public void EnemiesFireBackUntilThePlayerDiesAndTheLevelIsLost()
    {
        PlayFirstLevel();
        Random.seed = 3;
        // Every shot of theirs hits, taking one hit's damage (6) off the player, once.
        foreach (GameObject e in Living(EntityType.EnemySoldier))
            e.GetComponent<SoldierAI>().entityJson.hitRate = 1;
        int hp = PlayerHealth.Instance.CurrentHealth;
        for (int i = 0; i < 300 && PlayerHealth.Instance.CurrentHealth == hp; i++)
            GameTest.Do("wait " + GameTest.Frame.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal(hp - 6, PlayerHealth.Instance.CurrentHealth);
        bool warned = false, overlay = false;
        for (int i = 0; i < 1200 && !LevelMissionManager.Instance.IsFail(); i++)
        {
            GameTest.Do("wait 0.1");
            foreach (string dir in new[] { "Up", "Down", "Left", "Right", "LeftUp", "LeftDown", "RightUp", "RightDown" })
                warned |= Active(Hud + "HitWarn" + dir);
            overlay |= Active("UIDangerWarn/bgBlood") && PlayerHealth.Instance.CurrentHealth <= 30;
            if (PlayerHealth.Instance.CurrentHealth == 94)
                Assert.Equal("94/100", Text(Hud + "gameplay_hp_ui/gameplay_hp_num"));
        }
        Assert.True(warned);
        Assert.True(overlay);
        Assert.Equal(0, PlayerHealth.Instance.CurrentHealth);
        GameTest.Do("wait 6");
        Assert.True(Active(WinLose + "winlose_lose_title"));
        Assert.Equal("You were killed in action.", Text(WinLose + "winlose_lose_reseaon"));
    }

    [Fact]
    public void KillingTheEnemiesWinsWithStarsAndTheRewardIsPaidOnce()
    {
        PlayFirstLevel();
        Random.seed = 1;
        ShootEnemies(3);
        GameTest.Do("wait 8");
        Assert.True(Active(WinLose + "winlose_win_title"));
        for (int i = 1; i <= 3; i++)
            Assert.Equal(Color.yellow, GameTest.Find(WinLose + "winlose_star/winlose_star" + i + "/winlose_star_big").GetComponent<UISprite>().color);
        Assert.Equal("[54ee99]3[-]/3", Text(WinLose + "winlose_target1/winlose_target_count"));
        // Three stars double the level's reward of 250; the first three stars pay 5 gold.
        Assert.Equal("500", Text(WinLose + "winlose_num_reward"));
        Assert.Equal("ALL STARS", Text(WinLose + "gp_new_record/icon_medal/lb_name"));
        Assert.Equal(1000 + 500, BFModel.Cash);
        Assert.Equal(20 + 5, BFModel.Gold);
        Assert.Equal(3, BFController.Instance.model.GetStarOfLevel(0));
        // The first win of level 1 asks for a rating; closing it shows the result again, unpaid.
        Assert.Equal(PlayingUIManager.UI_RATE, PlayingUIManager.Instance.CurrentStateKey);
        GameTest.Do("tap PlayingUI/Camera/Anchor/ratepanel/rate_closepanel/rate_closebutton", "wait 2");
        Assert.Equal(PlayingUIManager.UI_WIN_LOSE, PlayingUIManager.Instance.CurrentStateKey);
        Assert.Equal(1000 + 500, BFModel.Cash);
    }

    [Fact]
    public void TimeRunningOutLosesAndContinueGoesBackToTheLevelSelect()
    {
        PlayFirstLevel();
        // The player is made to outlast the enemies' fire, so that the clock ends the level.
        PlayerHealth.Instance.TotalHealth = 100000;
        GameTest.Do("wait 185");
        Assert.Equal("Time is up!", Text(WinLose + "winlose_lose_reseaon"));
        // The loss pays the failed ratio of the reward: 250 x 0.2.
        Assert.Equal("50", Text(WinLose + "winlose_num_reward"));
        Assert.Equal(1000 + 50, BFModel.Cash);
        Assert.Equal(0, BFController.Instance.model.GetStarOfLevel(0));
        GameTest.Do("tap " + WinLose + "winlose_continue/winlose_continue_d0", "wait 10");
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(MainUIManager.UI_CHOOSE_LEVEL, MainUIManager.Instance.CurrentStateKey);
    }

    [Fact]
    public void RestartIsFreeOnAFirstLevelWithoutStarsAndEasyModeCostsGold()
    {
        PlayFirstLevel();
        PlayerHealth.Instance.TotalHealth = 100000;
        GameTest.Do("wait 185");
        int energy = BFController.Instance.model.Energy;
        Assert.Equal("-0", Text(WinLose + "winlose_restart/winlose_cost_num"));
        GameTest.Do("tap " + WinLose + "winlose_restart/winlose_restart_back", "wait 10");
        Assert.Equal(energy, BFController.Instance.model.Energy);
        Assert.True(LevelMissionManager.Instance.IsBegin() && !LevelMissionManager.Instance.IsFail());
        Assert.StartsWith("2:5", Text(Hud + "gameplay_target_ui/gameplay_time"));

        PlayerHealth.Instance.TotalHealth = 100000;
        GameTest.Do("wait 185");
        // Easy mode costs the prop's gold times the level's ratio, then plays the easy variant.
        Assert.Equal("5", Text(WinLose + "winlose_easymode/winlose_cost_num"));
        GameTest.Do("tap " + WinLose + "winlose_easymode/winlose_restart_back", "wait 10");
        Assert.Equal(20 - 5, BFModel.Gold);
        Assert.True(LevelLoader.Instance.IsEasyMode);
        Assert.True(LevelMissionManager.Instance.IsBegin() && !LevelMissionManager.Instance.IsFail());
    }

    [Fact]
    public void FreeTrainingScoresHitsAndRaisesMaxHpAndEnergy()
    {
        StartFreeTraining();
        Assert.Equal("Bot_FreeTraining", LevelLoader.Instance.LevelBean.MissionType);
        Random.seed = 1;
        // The three targets stand up and are shot down.
        for (int n = 0; n < 30 && LevelMissionManager.Instance.TotalDeadEnemyNum < 3; n++)
            foreach (TargetHealth t in Object.FindObjectsOfType<TargetHealth>())
                if (t.name.StartsWith("EnemyStaticTarget") && !t.IsDead() && t.transform.position.z > 0)
                {
                    ShootAt(t.transform.Find("EnemyStaticTarget/headcollider").position);
                    break;
                }
        Assert.Equal(3, LevelMissionManager.Instance.TotalDeadEnemyNum);
        GameTest.Do("wait 60");
        int score = 100 * LevelMissionManager.Instance.HeadHitNum + 30 * LevelMissionManager.Instance.OneShotKillNum;
        Assert.Equal("SCORE: " + score, Text(WinLose + "winlose_lose_reseaon"));
        // Max HP and energy rise by the score within the ExGlobal limits (HP 2..10, energy 1..5).
        Assert.Equal(110, BFController.Instance.model.HP);
        Assert.Equal("110", Text(WinLose + "winlose_lb_max_hp"));
        Assert.Equal(30 + 5, BFController.Instance.model.Energy);
        Assert.Equal("BEST SCORE:" + score, Text(WinLose + "winlose_best_score"));
        Assert.Equal("NEW RECORD", Text(WinLose + "gp_new_record/icon_medal/lb_name"));
        Assert.Equal(20 + 5, BFModel.Gold);
        GameTest.Do("tap " + WinLose + "winlose_continue/winlose_continue_d0", "wait 10");
        Assert.Equal(MainUIManager.UI_STORE, MainUIManager.Instance.CurrentStateKey);
    }

    [Fact]
    public void ClearingAWaveBringsTheNextWaveWithItsRadarIcons()
    {
        StartLevel(1);
        Assert.Equal("Bot_WaveKill", LevelLoader.Instance.LevelBean.MissionType);
        Assert.Equal(2, Living(EntityType.EnemySoldier).Count);
        Assert.Equal(2, Radar());
        Random.seed = 1;
        ShootEnemies(2);
        GameTest.Do("wait 1.5");
        Assert.Equal("WAVE 2", Text(Hud + "bg_level_tip/lb_tip"));
        Assert.Equal(2, Living(EntityType.EnemySoldier).Count);
        Assert.Equal(2, Radar());
        // The new wave runs to the cover points.
        Transform cover = GameTest.Find("HidePoints/cover1").transform.parent;
        int atCover = 0;
        for (int i = 0; i < 20 && atCover == 0; i++)
        {
            GameTest.Do("wait 0.5");
            foreach (GameObject e in Living(EntityType.EnemySoldier))
                foreach (Transform point in cover)
                    if (Vector3.Distance(point.position, e.transform.position) < 0.1f)
                        atCover++;
        }
        Assert.True(atCover > 0);

        // The attacking enemy, the player come within 5 m of him, runs for other cover shooting: on his rig's
        // animation (no art here), the legs' run clip plays forward, and the crouch shot, kept to the upper
        // body for the run, is whole again once the run ends.
        PlayerHealth.Instance.TotalHealth = 100000;
        GameObject enemy = Living(EntityType.EnemySoldier)[0];
        Animation rig = enemy.transform.Find("enemy").gameObject.AddComponent<Animation>();
        CharacterAnimationController anim = enemy.GetComponent<CharacterAnimationController>();
        PlayerMotor.Instance.transform.position = enemy.transform.position + new Vector3(2, 1.75f, 0);
        for (int i = 0; i < 100 && anim.CurrentStateEnum() != CharacterAnimationController.EnemyStateEnum.RunAndShoot; i++)
            GameTest.Do("wait 0.1");
        Assert.Equal(1f, rig["Enemy_M_assault_run_02"].speed);
        for (int i = 0; i < 100 && anim.CurrentStateEnum() == CharacterAnimationController.EnemyStateEnum.RunAndShoot; i++)
            GameTest.Do("wait 0.1");
        var mixing = typeof(AnimationState).GetField("mixing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.Empty((System.Collections.ICollection)mixing.GetValue(rig["Enemy_M_assaultshoot_crouch_01"]));
    }

    // Radar icons of enemies still tracked (a dead one's icon is pushed off the radar).
    static int Radar()
    {
        int n = 0;
        foreach (Transform icon in GameTest.Find("MapSystem").transform)
            if (icon.GetComponent<UIAnchor>().relativeOffset.x > -100)
                n++;
        return n;
    }

    [Fact]
    public void PlayingTutorialStepsAdvanceOnTheSignals()
    {
        const string Tutor = "PlayingUI/Camera/Anchor/tutorialpanel/";
        // A pause during the first step (look around, 4 s on a timer) and a resume: the step's timer moves on once, to the
        // fire step, which then waits for the shot.
        ToTitle();
        GameTest.Do("tap " + Title, "wait 1", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 1", "tap " + LevelStart, "wait 4",
            "tap " + Hud + "gameplay_pause/gameplay_idle", "wait 1", "tap PlayingUI/Camera/Anchor/pausepanel/pause_resume/pause_yellow_s", "wait 8");
        Assert.Equal("Tap the fire button to shoot the terrorist.", Text(Tutor + "dialogue_top/lb_text"));
        // The fire button blinks until the shot.
        GameObject fire = GameTest.Find(Fire);
        Assert.True(fire.GetComponent<TweenColor>() != null && fire.GetComponent<TweenColor>().enabled);
        GameTest.Do("press " + Fire, "wait 0.3", "release " + Fire, "wait 0.5");
        Assert.Empty(fire.GetComponents<TweenColor>());
        Assert.Equal("Use the joystick to move.", Text(Tutor + "dialogue_top/lb_text"));
        Assert.True(Active(Tutor + "finger"));
        GameTest.Do("wait 4");
        Assert.False(Active(Tutor + "dialogue_top"));
        GameTest.Do("tap " + Tutor + "gameplay_pause/gameplay_idle", "wait 0.5");
        Assert.Equal(PlayingUIManager.UI_PAUSE, PlayingUIManager.Instance.CurrentStateKey);
        Assert.Equal("Move the buttons where you like them.", Text(Tutor + "dialogue_top/lb_text"));
        GameTest.Do("tap " + Tutor + "pause_setting_customize_hudpanel/pause_setting_customize_hudbutton", "wait 0.5");
        Assert.Equal(PlayingUIManager.UI_CUSTOMIZE_HUD, PlayingUIManager.Instance.CurrentStateKey);
        Assert.False(PlayingTutorialManager.Instance.IsTutoring);

        // Level 3 (order 3): a grenade taken and thrown (wide of the enemies, whom a blast among them would all kill), then the
        // switch button, shown through the tutorial, brings the rifle back to win the level with.
        StartLevel(2);
        Random.seed = 1;
        PlayerDecor.EquipGunType gun = PlayerDecor.Instance.GunType;
        Assert.Equal("Tap the grenade button to take a grenade.", Text(Tutor + "dialogue_top/lb_text"));
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_grenade/gameplay_booster_back", "wait 0.5");
        Assert.Equal("Tap fire to throw it at the enemies.", Text(Tutor + "dialogue_top/lb_text"));
        ShootAt(new Vector3(15, 0, 5));
        GameTest.Do("wait 2");
        Assert.False(PlayingTutorialManager.Instance.IsTutoring);
        GameTest.Do("tap " + Hud + "gameplay_edit_ui/gameplay_switch_gun/gameplay_booster_back", "wait 1");
        Assert.Equal(gun, PlayerDecor.Instance.GunType);
        ShootEnemies(4);
        GameTest.Do("wait 8");
        Assert.True(Active(WinLose + "winlose_win_title"));
    }

    [Fact]
    public void AHostageKilledByTheEnemiesLosesTheLevel()
    {
        StartLevel(3);
        // The player shoots the soldiers who fire at him; the one aiming at the hostage is left.
        for (int n = 0; n < 60 && !LevelMissionManager.Instance.IsFail(); n++)
        {
            GameObject shooter = Living(EntityType.EnemySoldier).Find(e => e.GetComponent<SoldierAI>().entityJson.attackTarget == EntityType.Player);
            if (shooter == null)
                break;
            ShootAt(Head(shooter));
        }
        Assert.Single(Living(EntityType.EnemySoldier));
        for (int i = 0; i < 120 && !LevelMissionManager.Instance.IsFail(); i++)
            GameTest.Do("wait 1");
        GameTest.Do("wait 6");
        Assert.True(PlayerHealth.Instance.CurrentHealth > 0);
        Assert.Equal("The hostage was killed.", Text(WinLose + "winlose_lose_reseaon"));
    }

    [Fact]
    public void AnRpgSoldierAimsWithAWarningThenHisRocketKillsThePlayer()
    {
        StartLevel(5, 4);
        Assert.True(LevelMissionManager.Instance.IsBegin());
        // Level 5's RPG soldier aims for 4 s under a warning sign, then fires; the rocket flies 1 s.
        GameObject warn = GameObject.Find("danger_warn(Clone)");
        Assert.True(warn != null && warn.activeInHierarchy);
        Assert.True(PlayerHealth.Instance.CurrentHealth > 50);
        for (int i = 0; i < 60 && GameObject.Find("RPGRocket_Enemy(Clone)") == null; i++)
            GameTest.Do("wait 0.1");
        Assert.NotNull(GameObject.Find("RPGRocket_Enemy(Clone)"));
        Assert.True(PlayerHealth.Instance.CurrentHealth > 0);
        GameTest.Do("wait 1.5");
        Assert.Equal(0, PlayerHealth.Instance.CurrentHealth);
        GameTest.Do("wait 6");
        Assert.Equal("You were killed in action.", Text(WinLose + "winlose_lose_reseaon"));
    }

    [Fact]
    public void TheDailyEventLevelsWavesWonPayTheEventReward()
    {
        GameTest.ToTitle();
        GameTest.Do("tap " + Title, "wait 1", "tap MainUI/mainpanel/daily_event", "wait 1",
            "tap MainUI/dailyeventpanel/spinreward_go/spinreward_buy_back", "wait 10");
        Assert.Equal(11111111, LevelLoader.Instance.LevelBean.LevelID);
        int type = Database.BFDailyEvent.CurrentRewardType, num = Database.BFDailyEvent.CurrentRewardNum;
        int[] before = { BFModel.Gold, BFModel.Cash, BFController.Instance.model.Energy };
        Random.seed = 1;
        int total = LevelMissionManager.Instance.TotalEnemyNum;
        for (int n = 0; n < 200 && !LevelMissionManager.Instance.IsSucceed(); n++)
        {
            if (Living(EntityType.EnemySoldier).Count == 0)
                GameTest.Do("wait 0.5");
            else
                ShootAt(Head(Living(EntityType.EnemySoldier)[0]));
        }
        Assert.Equal(total, LevelMissionManager.Instance.TotalDeadEnemyNum);
        GameTest.Do("wait 8");
        Assert.Equal("x" + num, Text(WinLose + "gp_dailyevent_rewards/lb_reward_num"));
        int[] after = { BFModel.Gold, BFModel.Cash, BFController.Instance.model.Energy };
        Assert.Equal(before[type] + num, after[type]);
        Assert.True(Database.BFDailyEvent.IsTodayCompleted());
    }

    [Fact]
    public void RestartAfterALossOnALaterLevelChargesHalfItsEnergy()
    {
        StartLevel(5, 20);
        Assert.True(LevelMissionManager.Instance.IsFail());
        int energy = BFController.Instance.model.Energy;
        // Level 5 (order 6) costs 7 energy; a replay after a loss costs 7 x 0.5, truncated.
        Assert.Equal("-3", Text(WinLose + "winlose_restart/winlose_cost_num"));
        GameTest.Do("tap " + WinLose + "winlose_restart/winlose_restart_back", "wait 4");
        Assert.Equal(energy - 3, BFController.Instance.model.Energy);
        Assert.True(LevelMissionManager.Instance.IsBegin() && !LevelMissionManager.Instance.IsFail());
    }

    [Fact]
    public void TheTroopCarrierDrivesToTheBombsiteAndTheLevelIsLost()
    {
        StartLevel(7, 4);
        PlayerHealth.Instance.TotalHealth = 100000;
        Transform car = LevelLoader.Instance.GetEntities(EntityType.EnemyCar)[0].transform;
        float start = car.position.x;
        int seconds = 0;
        for (; seconds < 30 && !LevelMissionManager.Instance.IsFail(); seconds++)
            GameTest.Do("wait 1");
        // Level 7's carrier drives from x = -40 toward the bombsite at x = 40 and fails the level within 5 m of it:
        // at its top speed, 35 m/s times its speed factor 0.2, in about 10 s.
        Assert.True(start < 0 && car.position.x > 35);
        Assert.InRange(seconds, 8, 12);
        GameTest.Do("wait 6");
        Assert.Equal("The enemy reached the bombsite.", Text(WinLose + "winlose_lose_reseaon"));
    }

    [Fact]
    public void TheEnemyHelicopterFliesInFiresAndIsShotDown()
    {
        StartLevel(7, 4);
        PlayerHealth.Instance.TotalHealth = 100000;
        GameObject heli = LevelLoader.Instance.GetEntities(EntityType.EnemyHelicopter)[0];
        bool fired = false;
        for (int i = 0; i < 40 && !fired; i++)
        {
            GameTest.Do("wait 0.25");
            fired = heli.transform.Find("Container/FireEffects").gameObject.activeSelf;
        }
        // It flew to its event's point, then fires bursts at the player.
        Assert.True(fired);
        Assert.Equal(new Vector3(10, 15, 40), heli.transform.position);
        Random.seed = 1;
        HelicopterHealth health = heli.GetComponent<HelicopterHealth>();
        for (int n = 0; n < 60 && !health.IsDead(); n++)
            ShootAt(heli.transform.Find("Container/zhishengfeiji_d/body").position);
        Assert.True(health.IsDead());
        GameTest.Do("wait 0.5");
        // Shot down, it stops firing and falls as a wreck.
        Assert.False(heli.transform.Find("Container/FireEffects").gameObject.activeSelf);
        Assert.False(heli.GetComponent<Rigidbody>().isKinematic);
        Assert.True(heli.transform.Find("Container/zhishengfeiji_cash").gameObject.activeSelf);
    }

    [Fact]
    public void ShootingTheTroopCarrierStopsItShortOfTheBombsiteAndWins()
    {
        StartLevel(7, 2);
        PlayerHealth.Instance.TotalHealth = 100000;
        GameObject car = LevelLoader.Instance.GetEntities(EntityType.EnemyCar)[0];
        Random.seed = 1;
        EnemyCarHealth health = car.GetComponent<EnemyCarHealth>();
        for (int n = 0; n < 60 && !health.IsDead(); n++)
            ShootAt(car.transform.Find("warcar_normal/body").position + car.rigidbody.velocity * 0.3f);
        Assert.True(health.IsDead());
        GameTest.Do("wait 2");
        float x = car.transform.position.x;
        GameTest.Do("wait 8");
        // The wreck brakes to a stop before the bombsite; the carrier was the level's target.
        Assert.Equal(x, car.transform.position.x);
        Assert.True(x < 35);
        Assert.True(Active(WinLose + "winlose_win_title"));
    }

    [Fact]
    public void ShootingTheWeaponCratesWinsLevel6AndUnlocksLevel7()
    {
        StartLevel(5, 3);
        // A player who has reached level 6 (order 6), made to outlast the enemies' fire.
        BFModel.UnlockLevelNum = 6;
        PlayerHealth.Instance.TotalHealth = 100000;
        Random.seed = 1;
        // The RPG soldier first, before his rocket ends the level: zoomed in, for a head shot.
        GameTest.Do("drag " + Hud + "gameplay_edit_ui/gameplay_zoom 0 300");
        GameObject rpg = LevelLoader.Instance.GetEntities(EntityType.EnemyRPG)[0];
        for (int n = 0; n < 30 && !rpg.GetComponent<EnemyHealth>().IsDead(); n++)
            ShootAt(Head(rpg));
        foreach (EntityType type in new[] { EntityType.CrateL, EntityType.CrateS })
            foreach (GameObject crate in LevelLoader.Instance.GetEntities(type))
                for (int n = 0; n < 30 && !crate.GetComponent<ScoreObjectHealth>().IsDead(); n++)
                    ShootAt(crate.transform.position + Vector3.up * 0.5f);
        Assert.Equal(3, LevelMissionManager.Instance.TotalDeadEnemyNum);
        GameTest.Do("wait 8");
        Assert.True(Active(WinLose + "winlose_win_title"));
        Assert.Equal(7, BFModel.UnlockLevelNum);
        GameTest.Do("tap " + WinLose + "winlose_continue/winlose_continue_d0", "wait 10");
        Assert.False(Active("MainUI/levelmodepanel/levelmode_level_7/levelmode_lock"));
        Assert.True(Active("MainUI/levelmodepanel/levelmode_level_8/levelmode_lock"));
    }

    [Fact]
    public void FreeTrainingBringsTheNextRoundOfTargetsAtTheMarkers()
    {
        StartFreeTraining();
        Random.seed = 1;
        ShootTargets(3);
        GameTest.Do("wait 1.5");
        ShootTargets(6);
        GameTest.Do("wait 1.5");
        // The third round's targets, the first round's taken back from the pool, stand on the map's enemy markers
        // and go down too.
        Transform markers = GameObject.Find("istarLevel_" + LevelLoader.Instance.LevelBean.Map + "(Clone)").transform.Find("enemy");
        int standing = 0, atMarker = 0;
        foreach (TargetHealth t in Object.FindObjectsOfType<TargetHealth>())
            if (t.name == "EnemyStaticTarget(Clone)" && !t.IsDead())
            {
                standing++;
                foreach (Transform marker in markers)
                    if (t.transform.position == marker.position)
                        atMarker++;
            }
        Assert.Equal(3, standing);
        Assert.Equal(3, atMarker);
        ShootTargets(9);
        Assert.Equal(9, LevelMissionManager.Instance.TotalDeadEnemyNum);
    }

    // Shoots the standing training targets until the given number are down.
    static void ShootTargets(int dead)
    {
        for (int n = 0; n < 30 && LevelMissionManager.Instance.TotalDeadEnemyNum < dead; n++)
            foreach (TargetHealth t in Object.FindObjectsOfType<TargetHealth>())
                if (t.name.StartsWith("EnemyStaticTarget") && !t.IsDead() && t.transform.position.z > 0)
                {
                    ShootAt(t.transform.Find("EnemyStaticTarget/headcollider").position);
                    break;
                }
    }
}
