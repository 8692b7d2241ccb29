/*
 * Drives the game through the host's text commands ("tap", "wait", "drag", "key") and checks the
 * resulting UI objects, saved prefs and model values after each step. Each test boots either a new
 * player (GameTest.Start) or a returning one (StartReturningPlayer), mostly closes the daily gift
 * popup, and then walks from the title to the main page, level select or settings. Path constants
 * below are joined with child names, so each one ends with a slash. Restart is used to check that
 * balances and energy written in one session are read back in the next.
 */
using brinenor.scene;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;
using UnityEngine;
using Xunit;
using static GameTest;

/// <summary>
/// Issue 4, part A: the start, the title screen, the main page, level select, settings, quit, the video reward,
/// the top bar and the menu tutorial, played through the host's commands.
/// </summary>
public class StartAndMenuTests
{
    /// <summary>
    /// Root of the title panel; StartButton and several asserts append child names to it.
    /// </summary>
    const string Title = "MainUI/loadingstartpanel/loadingstart_start_panel/";
    const string StartButton = "tap " + Title + "loadingstart_start_startpanel/loadingstart_start_startbutton";
    const string TopBar = "MainUI/wintopbar/levelmode_topbar/";
    const string Level = "MainUI/levelmodepanel/levelmode_mission_panel/";
    const string LevelStart = "tap " + Level + "levelmode_mission_play/levelmode_mission_play/levelmode_yellow";

    /// <summary>
    /// Reads the controller's model at call time, not once, so it follows the model that exists
    /// after Start or Restart.
    /// </summary>
    static BFModel Model
    {
        get { return BFController.Instance.model; }
    }

    [Fact]
    public void StartShowsTheLoadingPageThenTheTitleWithANewPlayersBalancesAndASecondStartReadsThemBack()
    {
        // A new player with no saved data, unlike StartReturningPlayer in the other tests.
        GameTest.Start();
        // Half a second is early enough to catch the loading page before it reaches 100%.
        GameTest.Do("wait 0.5");
        string loading = "TTUIRoot/FixedRoot/loading(Clone)/loadingstart_loading/";
        Assert.True(Active(loading + "loadingstart_loadingbigtxt"));
        string early = Text(loading + "loadingstart_loadingbigtxt");
        Assert.StartsWith("Loading ", early);
        Assert.NotEqual("Loading 100%", early);
        string tip = Text(loading + "loadingstart_loadingtips");
        // The tip shown must be one of the configured loading tips; which one is not fixed.
        Assert.Contains(PMConfigReader.Instance.loadingTips.ListBean, b => b.Text == tip);

        GameTest.Do("wait 8");
        Assert.Equal("Loading 100%", Text(loading + "loadingstart_loadingbigtxt"));
        // The loading text still reads 100% but is hidden once the title takes over.
        Assert.False(Active(loading + "loadingstart_loadingbigtxt"));
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.True(Active(Title + "loadingstart_start_startpanel/loadingstart_start_startbutton"));
        var exGlobal = PMConfigReader.Instance.exGlobal;
        // The config values are cast to int before formatting, so a whole-number value shows
        // without decimals.
        Assert.Equal(((int)exGlobal.InitialCash).ToString(), Text(TopBar + "gems_bucksbar/gems_bucks_num"));
        Assert.Equal(((int)exGlobal.InitialGold).ToString(), Text(TopBar + "gems_gemsbar/gems_num"));
        // A new player starts with a full energy bar of 30.
        Assert.Equal("30/30", Text(TopBar + "gems_stbar/gems_st_num"));

        GameTest.Do(StartButton, "wait 0.5", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 0.5", LevelStart, "wait 0.2");
        // Starting level 1 takes the bar from 30 to 25, so the energy is spent as soon as Start is
        // tapped.
        Assert.Equal("25/30", Text(TopBar + "gems_stbar/gems_st_num"));

        // Restart keeps the saved data, so the second session must show the 25 written by the
        // first.
        GameTest.Restart();
        GameTest.Do("wait 8");
        Assert.True(Active(Title + "loadingstart_start_startpanel/loadingstart_start_startbutton"));
        Assert.Equal("25/30", Text(TopBar + "gems_stbar/gems_st_num"));
        Assert.Equal(((int)exGlobal.InitialCash).ToString(), Text(TopBar + "gems_bucksbar/gems_bucks_num"));
    }

    [Fact]
    public void TitleStartGoesToTheMainPageSettingsOpensAndBackGoesToTheQuitScreen()
    {
        StartReturningPlayer();
        CloseDailyGift();
        // The top bar is hidden on the title and appears only with the main page.
        Assert.False(Active("MainUI/wintopbar"));
        GameTest.Do(StartButton, "wait 0.5");
        Assert.True(Active("MainUI/mainpanel"));
        Assert.False(Active("MainUI/loadingstartpanel"));
        Assert.True(Active("MainUI/wintopbar"));

        // Back on the main page's top bar leads to the title, not to the quit screen.
        GameTest.Do("tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5");
        Assert.True(Active("MainUI/loadingstartpanel"));
        GameTest.Do("tap " + Title + "loadingstart_start_setting", "wait 0.5");
        Assert.True(Active("MainUI/settingpanel"));
        Assert.Equal("SETTING", Text("MainUI/settingpanel/setting_title_setting"));
        GameTest.Do("tap MainUI/settingpanel/setting_closepanel/setting_closebutton", "wait 0.5");
        Assert.False(Active("MainUI/settingpanel"));

        // Escape on the title opens the quit screen.
        GameTest.Do("key Escape", "wait 0.5");
        Assert.True(Active("MainUI/quitpanel"));
    }

    [Fact]
    public void QuitNoGoesBackToTheTitleAndYesFlushesTheSaveAndQuits()
    {
        string dir = StartReturningPlayer();
        CloseDailyGift();
        GameTest.Do("key Escape", "wait 0.5");
        // The quit panel has two layouts, with and without an ad, and only one is active, so the
        // taps are aimed at whichever is shown.
        string layout = Active("MainUI/quitpanel/quit_exit_with_ad") ? "MainUI/quitpanel/quit_exit_with_ad/" : "MainUI/quitpanel/quit_exit_no_ad/";
        GameTest.Do("tap " + layout + "quit_nopanel/quit_nobutton", "wait 0.5");
        Assert.False(Active("MainUI/quitpanel"));
        Assert.True(Active(Title + "loadingstart_start_startpanel/loadingstart_start_startbutton"));
        Assert.False(Application.quitRequested);

        // Starting a level spends energy, so the flushed save can be checked for a value below 30.
        GameTest.Do(StartButton, "wait 0.5", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 0.5", LevelStart, "wait 0.1");
        GameTest.Restart();
        GameTest.Do("wait 8");
        GameTest.CloseDailyGift();
        GameTest.Do("key Escape", "wait 0.5");
        layout = Active("MainUI/quitpanel/quit_exit_with_ad") ? "MainUI/quitpanel/quit_exit_with_ad/" : "MainUI/quitpanel/quit_exit_no_ad/";
        // No wait follows: the save file is read straight after the tap, so the write must happen
        // within the quit itself.
        GameTest.Do("tap " + layout + "quit_yespanel/quit_yesbutton");
        Assert.True(Application.quitRequested);
        // The prefs file lives in the folder StartReturningPlayer returned, and each key is saved
        // as name, tab, value, newline.
        string saved = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "playerprefs.txt"));
        Assert.True(Model.Energy < 30);
        Assert.Contains("KEY_ENERGY\t" + Model.Energy + "\n", saved);
        Assert.Contains("KEY_TUTORIAL_STEP\t4", saved);
    }

    [Fact]
    public void SettingsSaveAndApplyTheTogglesAndSensitivityShowCreditsAndTheHudEditorSavesOnlyOnFinish()
    {
        StartReturningPlayer();
        CloseDailyGift();
        string set = "MainUI/settingpanel/";
        GameTest.Do("tap " + Title + "loadingstart_start_setting", "wait 0.5");
        // The music toggle is on for a returning player; tapping it turns the music off.
        Assert.True(GameTest.Find(set + "setting_music_checkbox/setting_off").GetComponent<UIToggle>().value);
        GameTest.Do("tap " + set + "setting_music_checkbox/setting_off", "tap " + set + "setting_sfx_checkbox/setting_off",
            "tap " + set + "setting_customize_hudpanel/setting_off", "tap " + set + "setting_notification_checkbox/setting_off");
        Assert.Equal(0, PlayerPrefs.GetInt("KEY_SETTING_MUSIC"));
        Assert.Equal(0, PlayerPrefs.GetInt("KEY_SETTING_SFX"));
        // The HUD toggle is saved as 1, unlike the other three, because tapping it switches the
        // static joystick on.
        Assert.Equal(1, PlayerPrefs.GetInt("KEY_SETTING_STATIC_JOYSTICK"));
        Assert.Equal(0, PlayerPrefs.GetInt("KEY_SETTING_NOTIFICATION"));
        // Turning the settings off applies at once: every sound source checked here is muted, not
        // just the saved flags.
        Assert.Equal(0f, GameTest.Find("SoundManager/bg").GetComponent<AudioSource>().volume);
        foreach (string source in new[] { "oneShot", "lowHPWarn", "loopPlayer" })
            Assert.Equal(0f, GameTest.Find("SoundManager/" + source).GetComponent<AudioSource>().volume);
        Assert.True(SettingManager.Instance.isStaticJoystick);
        UISlider slider = GameTest.Find(set + "setting_progressbar/setting_progressbar_back").GetComponent<UISlider>();
        float before = slider.value;
        GameTest.Do("drag " + set + "setting_progressbar/setting_progressbar_back -20 0");
        // A drag of 20 pixels to the left lowers the slider by 0.2, and the new value is saved as
        // the sensitivity.
        Assert.Equal(before - 0.2f, slider.value, 3);
        Assert.Equal(slider.value, PlayerPrefs.GetFloat("KEY_SETTING_SENSITIVE"), 3);

        GameTest.Do("tap " + set + "setting_creditspanel/setting_blue_setting");
        // Credits reuse the settings panel: the title changes and the toggles are hidden while the
        // scroll view shows.
        Assert.Equal("CREDIT", Text(set + "setting_title_setting"));
        Assert.True(Active(set + "Scroll View"));
        Assert.False(Active(set + "setting_music_checkbox"));

        GameTest.Do("tap " + set + "setting_closepanel/setting_closebutton", "wait 0.5", "tap " + Title + "loadingstart_start_setting", "wait 0.5");
        Assert.Equal("SETTING", Text(set + "setting_title_setting"));
        // After closing and reopening, the panel is back in settings mode and the music toggle
        // still reads the saved off state.
        Assert.False(GameTest.Find(set + "setting_music_checkbox/setting_off").GetComponent<UIToggle>().value);

        string hud = "MainUI/customizehudpanel/";
        string joystick = hud + "widgets/customizehud_joystick/customizehud_joystick";
        // The saved joystick x before editing, used to check that cancel keeps it and finish moves
        // it.
        float x = PlayerPrefs.GetFloat("KEY_POS_JOYSTICK_x");
        GameTest.Do("tap " + set + "setting_customizehud/setting_blue_setting", "wait 0.5", "drag " + joystick + " 128 0",
            "tap " + hud + "customizehud_edit_ui_top/customizehud_cancel/customizehud_cancel", "wait 0.5");
        // Cancel throws the drag away, so the saved position is unchanged.
        Assert.Equal(x, PlayerPrefs.GetFloat("KEY_POS_JOYSTICK_x"));
        GameTest.Do("tap " + set + "setting_customizehud/setting_blue_setting", "wait 0.5", "drag " + joystick + " 128 0",
            "tap " + hud + "customizehud_edit_ui_top/customizehud_finish/customizehud_finish", "wait 0.5");
        // A drag of 128 pixels to the right is saved as +0.1, and finishing returns to the
        // settings panel.
        Assert.Equal(x + 0.1f, PlayerPrefs.GetFloat("KEY_POS_JOYSTICK_x"), 3);
        Assert.True(Active("MainUI/settingpanel"));
        GameTest.Do("tap " + set + "setting_customizehud/setting_blue_setting", "wait 0.5",
            "tap " + hud + "customizehud_edit_ui_top/customizehud_reset/customizehud_reset",
            "tap " + hud + "customizehud_edit_ui_top/customizehud_finish/customizehud_finish", "wait 0.5");
        // Reset puts the widgets back where the prefab has them: offset 0 on the placeholder panel.
        Assert.Equal(0f, PlayerPrefs.GetFloat("KEY_POS_JOYSTICK_x"));
    }

    [Fact]
    public void TopBarButtonsOpenTheCurrencyAndEnergyScreensAndItsBalancesFollowEveryChange()
    {
        StartReturningPlayer();
        CloseDailyGift();
        // Energy is lowered first, so the energy screen is opened with a bar that is not full.
        Model.Energy = 10;
        // The back area of the cash bar and of the gems bar both open the currency screen; the
        // energy bar opens the energy screen.
        GameTest.Do(StartButton, "wait 0.5", "tap " + TopBar + "gems_bucksbar/gems_bucks_back", "wait 0.5");
        Assert.True(Active("MainUI/currencyspanel"));
        GameTest.Do("tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5");
        Assert.True(Active("MainUI/mainpanel"));
        GameTest.Do("tap " + TopBar + "gems_gemsbar/gems_bucks_back", "wait 0.5");
        Assert.True(Active("MainUI/currencyspanel"));
        GameTest.Do("tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5", "tap " + TopBar + "gems_stbar/gems_bucks_back", "wait 0.5");
        Assert.True(Active("MainUI/energypanel"));
        GameTest.Do("tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5");
        Assert.True(Active("MainUI/mainpanel"));

        BFController.Instance.ChangeGold(-5, null, "test");
        BFController.Instance.ChangeCash(250, "test");
        GameTest.Do("wait 1");
        // The text follows the change without reopening the page: 20 gold minus 5 shows 15, and
        // 1000 cash plus 250 shows 1250.
        Assert.Equal("15", Text(TopBar + "gems_gemsbar/gems_num"));
        Assert.Equal("1250", Text(TopBar + "gems_bucksbar/gems_bucks_num"));
    }

    [Fact]
    public void LevelSelectShowsLockedPagesAndTheLevelsDetailsAndStartSpendsEnergyAndEntersItsLevel()
    {
        StartReturningPlayer();
        CloseDailyGift();
        GameTest.Do(StartButton, "wait 0.5", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 0.5");
        LevelBean first = PMConfigReader.Instance.level.ListBean[0];
        Assert.Equal("LV. 1", Text(Level + "levelmode_mission_target/bg_lv/lb_lv"));
        Assert.Equal("-" + first.EnergyCost, Text(Level + "levelmode_reword/levelmode_cost_st"));
        Assert.False(Active("MainUI/levelmodepanel/levelmode_level_1/levelmode_lock"));
        Assert.True(Active("MainUI/levelmodepanel/levelmode_level_2/levelmode_lock"));
        // Each common level can give three stars, and a returning player has none yet.
        Assert.Equal("0/" + PMConfigReader.Instance.level.CommonLevelNum() * 3, Text("MainUI/levelmodepanel/levelmode_star/levelmode_star_count"));

        // Tapping a locked level leaves level 1 selected.
        GameTest.Do("tap MainUI/levelmodepanel/levelmode_level_2", "wait 0.1");
        Assert.Equal("LV. 1", Text(Level + "levelmode_mission_target/bg_lv/lb_lv"));
        GameTest.Do("tap MainUI/levelmodepanel/levelmode_next/levelmode_next_dark", "wait 0.1");
        // The first slot of the second page shows level 9, so a page holds eight levels, and a
        // level that is not yet unlocked shows its lock.
        Assert.Equal("Lv.9", Text("MainUI/levelmodepanel/levelmode_level_1/levelmode_lv/levelmode_lv"));
        Assert.True(Active("MainUI/levelmodepanel/levelmode_level_1/levelmode_lock"));
        GameTest.Do("tap MainUI/levelmodepanel/levelmode_last/levelmode_last_dark", "wait 0.1");

        GameTest.Do(LevelStart, "wait 1");
        // Start takes the first level's energy cost from the full 30 and sends the game to the
        // Loading scene.
        Assert.Equal(30 - first.EnergyCost, Model.Energy);
        Assert.Equal("Loading", SceneSwitcher.Instance.targetSceneName);
        // The loading page, shown again for this scene, is not made its own way back.
        Assert.Null(brinenor.ui.SDUIManager.Instance.GetOrNewPage<brinenor.ui.PageLoading>().LastPage);
        var param = Singleton<SceneManager>.Instance.GetSceneParam("Loading") as Manager.MySceneParm;
        // The Loading scene gets the chosen level's ID through the scene manager's parameters.
        Assert.Equal(first.LevelID, param.levelId);

        // Next session, eight levels passed: level select opens on the partly filled second page, at level 9.
        GameTest.Restart();
        GameTest.Do("wait 8");
        CloseDailyGift();
        // The unlock count is static on BFModel, so it is set directly rather than through the
        // model instance.
        BFModel.UnlockLevelNum = 9;
        for (int i = 0; i < 8; i++)
            Model.SetStarOfLevel(i, 1);
        GameTest.Do(StartButton, "wait 0.5", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 0.5");
        Assert.Equal("LV. 9", Text(Level + "levelmode_mission_target/bg_lv/lb_lv"));
        Assert.False(Active("MainUI/levelmodepanel/levelmode_level_3"));
    }

    [Fact]
    public void StartWithTooLittleEnergyOpensTheEnergyScreenAndTooLittlePowerOpensTheWarning()
    {
        StartReturningPlayer();
        CloseDailyGift();
        // Two energy is below the first level's cost: the energy screen opens, nothing is spent
        // and the game stays on Main.
        Model.Energy = 2;
        GameTest.Do(StartButton, "wait 0.5", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 0.5", LevelStart, "wait 0.5");
        Assert.True(Active("MainUI/energypanel"));
        Assert.Equal(2, Model.Energy);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.NotEqual("Loading", SceneSwitcher.Instance.targetSceneName);

        Model.Energy = 30;
        // Every common level is unlocked, so the later pages can be reached with Next.
        BFModel.UnlockLevelNum = PMConfigReader.Instance.level.CommonLevelNum();
        GameTest.Do("tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5",
            "tap MainUI/levelmodepanel/levelmode_next/levelmode_next_dark", "tap MainUI/levelmodepanel/levelmode_next/levelmode_next_dark",
            "tap MainUI/levelmodepanel/levelmode_next/levelmode_next_dark", "tap MainUI/levelmodepanel/levelmode_level_2", LevelStart, "wait 0.5");
        // A level that is too strong opens the warning without spending energy.
        Assert.True(Active("MainUI/levelwarningpanel"));
        Assert.Equal(30, Model.Energy);

        // Level 3's warning is yellow: its Start, tapped twice, spends the level's energy once.
        GameTest.Do("tap MainUI/levelwarningpanel/levelwarning_closepanel/levelwarning_closebutton", "wait 0.5",
            "tap MainUI/levelmodepanel/levelmode_last/levelmode_last_dark", "wait 0.5", "tap MainUI/levelmodepanel/levelmode_level_3/levelmode_level_select", LevelStart, "wait 0.5",
            "tap MainUI/levelwarningpanel/levelwarning_start/levelwarning_buy_back", "tap MainUI/levelwarningpanel/levelwarning_start/levelwarning_buy_back", "wait 1");
        Assert.Equal(30 - PMConfigReader.Instance.level.GetLevel(2).EnergyCost, Model.Energy);
    }

    [Fact]
    public void MainPageButtonsOpenTheirScreensWithTheRedDotsAndTheOfferCountdown()
    {
        StartReturningPlayer();
        CloseDailyGift();
        GameTest.Do(StartButton, "wait 0.5");
        string main = "MainUI/mainpanel/";
        Assert.True(Active(main + "main_rewardpanel/red_point"));      // a free spin
        Assert.True(Active(main + "main_skinpanel/red_point"));        // free HP training
        // A returning player has already seen every weapon they own, so the upgrade dot is hidden,
        // while the other three dots show.
        Assert.False(Active(main + "main_upgradepanel/red_point"));    // every owned weapon seen
        Assert.True(Active(main + "invite_friends/red_dot"));
        Assert.False(Active(main + "main_lto"));
        // Each row holds a main page button and the panel it should open; after each one, the top
        // bar's Back must return to the main page.
        string[,] buttons = {
            { "main_battlepanel/main_battlebutton", "levelmodepanel" }, { "main_upgradepanel/main_upgradebutton", "weaponpanel" },
            { "main_skinpanel/main_skinbutton", "storepanel" }, { "main_rewardpanel/main_rewardbutton", "spinpanel" },
            { "invite_friends", "invitepanel" } };
        for (int i = 0; i < buttons.GetLength(0); i++)
        {
            GameTest.Do("tap " + main + buttons[i, 0], "wait 0.5");
            Assert.True(Active("MainUI/" + buttons[i, 1]), buttons[i, 1]);
            GameTest.Do("tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5");
            Assert.True(Active("MainUI/mainpanel"), "back from " + buttons[i, 1]);
        }
        // Opening the invite screen once clears its red dot.
        Assert.False(Active(main + "invite_friends/red_dot"));

        // The offer started an hour ago, which shows the offer badge again when the main page is
        // next opened.
        BFModel.LtoStartTimeTicks = System.DateTime.UtcNow.Ticks - System.TimeSpan.TicksPerHour;
        GameTest.Do("tap " + main + "main_battlepanel/main_battlebutton", "wait 0.5", "tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5");
        // The time left is the duration minus the hour that has passed, a little less each second:
        // with a 24-hour offer it reads 22 H 59 M, padded to two digits.
        int hours = (int)PMConfigReader.Instance.ltOffer.GetLtoBean().DurationHour - 2;
        Assert.StartsWith(hours.ToString("D2") + " H 59 M", Text(main + "main_lto/main_lto_time"));
        GameTest.Do("tap " + main + "main_lto/main_lto_saleitem", "wait 0.5");
        Assert.True(Active("MainUI/salepanel"));
    }

    [Fact]
    public void DailyGiftPopsUpOnceForAReturningPlayerAndMoreGamesClearsItsDot()
    {
        StartReturningPlayer();
        // A returning player gets the daily gift once at start; Escape closes it, and it stays
        // closed when coming back to the title.
        Assert.True(Active("MainUI/dailygiftpanel"));
        GameTest.Do("key Escape", "wait 0.5");
        Assert.False(Active("MainUI/dailygiftpanel"));
        // The daily gift button keeps its red dot after the popup is dismissed.
        Assert.True(Active(Title + "loadingstart_start_dailygift/red_dot"));
        GameTest.Do(StartButton, "wait 0.5", "tap " + TopBar + "gems_topbar_backpanel/gems_topbar_backbutton", "wait 0.5");
        Assert.False(Active("MainUI/dailygiftpanel"));

        Assert.True(Active(Title + "loadingstart_new"));
        // Tapping More Games hides the "new" badge and sets the one-shot flag.
        GameTest.Do("tap " + Title + "loadingstart_start_moregamespanel/loadingstart_start_moregamesbutton");
        Assert.False(Active(Title + "loadingstart_new"));
        Assert.True(Database.BFOneShot.IsClickMoreGame);
    }

    [Fact]
    public void ANewPlayersTutorialStartsAtTheTitleAndItsButtonStartsTheFirstLevel()
    {
        GameTest.Start();
        GameTest.Do("wait 8");
        string tutor = "MainUITutorial/Camera/Anchor/tutorialpanel/";
        // A new player's tutorial opens at the title instead of the daily gift, and Escape does
        // not open the quit screen during it.
        Assert.True(Active(tutor + "tutor_start"));
        Assert.False(Active("MainUI/dailygiftpanel"));
        GameTest.Do("key Escape", "wait 0.5");
        Assert.False(Active("MainUI/quitpanel"));

        // The tutorial button moves the tutorial to step 1 and loads the Loading scene for the
        // first level, ID 0.
        GameTest.Do("tap " + tutor + "tutor_start", "wait 1");
        Assert.False(Active(tutor + "tutor_start"));
        Assert.Equal(1, Model.TutorialStep);
        Assert.Equal("Loading", SceneSwitcher.Instance.targetSceneName);
        var param = Singleton<SceneManager>.Instance.GetSceneParam("Loading") as Manager.MySceneParm;
        Assert.Equal(0, param.levelId);
    }

    [Fact]
    public void TheUpgradeTutorialStepWaitsOnLevelSelectAndOpensTheUpgradeScreen()
    {
        StartReturningPlayer();
        CloseDailyGift();
        // At step 1 the upgrade tutorial does not appear on the main page, only once level select
        // opens.
        Model.TutorialStep = 1;
        string tutor = "MainUITutorial/Camera/Anchor/tutorialpanel/";
        GameTest.Do(StartButton, "wait 0.5");
        Assert.False(Active(tutor + "tutor_upgrade"));
        GameTest.Do("tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 0.5");
        Assert.True(Active(tutor + "tutor_upgrade"));
        GameTest.Do("tap " + tutor + "tutor_upgrade", "wait 0.5");
        // Tapping it moves the tutorial to step 2 and opens the upgrade screen.
        Assert.Equal(2, Model.TutorialStep);
        Assert.True(Active("MainUI/upgradepanel"));
    }

    [Fact]
    public void AFinishedRewardedVideoOpensTheRewardScreenWhoseClaimPaysOnce()
    {
        StartReturningPlayer();
        CloseDailyGift();
        GameTest.Do(StartButton, "wait 0.5");
        Model.UnityAd.ShowUnityAd(Model.UnityAd.GetTodayGoldOrBuck());
        // Sends the ad plugin's finish message by hand, as the phone would once the video ends.
        Phone.UnityPlayer.UnitySendMessage("_UnityHandler", "VideoAdFinished", "");
        GameTest.Do("wait 0.5");
        Assert.True(Active("MainUI/videorewardpanel"));
        // Today's first video pays one gold: 20 becomes 21.
        Assert.Equal("1", Text("MainUI/videorewardpanel/spinreward_booster_amount"));
        GameTest.Do("tap MainUI/videorewardpanel/spinreward_claim/spinreward_buy_back",
            "tap MainUI/videorewardpanel/spinreward_closepanel/spinreward_closebutton", "wait 1");
        Assert.False(Active("MainUI/videorewardpanel"));
        // Claim and close both tapped still leave 21, so the reward is paid once.
        Assert.Equal(21, BFModel.Gold);
        Assert.Equal("21", Text(TopBar + "gems_gemsbar/gems_num"));

        Model.UnityAd.ShowUnityAd(Model.UnityAd.GetTodayGoldOrBuck());
        Phone.UnityPlayer.UnitySendMessage("_UnityHandler", "VideoAdFinished", "");
        GameTest.Do("wait 0.5");
        // The next video pays 100 cash instead, taking 1000 to 1100 and leaving gold as it was.
        Assert.Equal("100", Text("MainUI/videorewardpanel/spinreward_booster_amount"));
        GameTest.Do("tap MainUI/videorewardpanel/spinreward_claim/spinreward_buy_back", "wait 1");
        Assert.Equal(1100, BFModel.Cash);
        Assert.Equal(21, BFModel.Gold);
    }
}
