/*
 * Runs the in-game HUD panel. The constructor finds child objects by path, wires buttons and press
 * handlers to player singletons, registers HUD widgets with the tutorial manager, and gives its
 * labels and blood bar to the score and health managers. Prepare hooks ammo updates and hides the
 * panel. Reset runs on each entry: it picks the mission icon, places widgets from saved HUD
 * positions and shows the level intro only the first time. ResetUI then sets visibility by level
 * type, while the nested BoosterButton and LevelHelper keep their own references for booster slots
 * and timed banners.
 */
using Assets.Scripts.LevelEditor;
using Game;
using jalriNor.UI;
using jalriNor.Unity;
using UnityEngine;
using System;
using jalriNor.Unity.GameObjects;


public class UIPlayingState : AbsPanelState
{
    /// <summary>
    /// Paths are relative to this panel's transform. Several are used twice: once to wire input and
    /// again as the root of a HUD widget.
    /// </summary>
    private string strMissionDesc = "gameplay_target_ui/gameplay_target_desc";
    private string strBtnCrouch = "gameplay_edit_ui/gameplay_couch_stand/gameplay_booster_back";
    private string strBtnJump = "gameplay_edit_ui/gameplay_jump/gameplay_booster_back";
    private string strBtnSwithGun = "gameplay_edit_ui/gameplay_switch_gun/gameplay_booster_back";
    private string strBtnFire = "gameplay_edit_ui/gameplay_shoot/gameplay_booster_back2";
    private const string strBtnPause = "gameplay_pause/gameplay_idle";

    private string strBtnReload = "gameplay_edit_ui/gameplay_reload/gameplay_reload_back";
    private UILabel lbMissionTarget;
    private Transform aimCircle;
    private Transform aimCross;
    private Transform aim_circle;
    private Transform bgBlood;
    private Transform iconCrouch;
    private Transform iconStand;
    private UILabel lbAmmo;
    private UISprite iconEnemyType;

    private GameObject timeBg;
    private GameObject timeLabel;
    private GameObject timeIcon;
    private GameObject gpArrowHealth;

    private LevelHelper levelHelper;

    /// <summary>
    /// Filled on first read of HudWidgets and reused after that.
    /// </summary>
    private HudWidget[] _hudWidgets;

    private BoosterButton boosterGrenade;
    private BoosterButton boosterMedkit;

    private UILabel lbTrainScoreDesc;
    private UILabel lbScore;

    private UILabel lbDDA;
    private UILabel lbFps;
    private GameObject gpPlayerHP;
    private GameObject gpTrainScore;
    private HudWidget healthKit;

    /// <summary>
    /// True until the first Reset. Only that call shows the start banner and may update the unlock
    /// count.
    /// </summary>
    private bool firstReset = true;

    public UIPlayingState(string key, bool hasTopBar)
        : base(key, hasTopBar)
    {
        gpArrowHealth = transform.Find("arrow_healthkit").gameObject;
        lbDDA = transform.FindComponent<UILabel>("dda");
        lbFps = transform.FindComponent<UILabel>("fps");
        gpPlayerHP = transform.Find("gameplay_hp_ui").gameObject;


        gpTrainScore = transform.Find("TrainMode").gameObject;
        lbScore = transform.FindComponent<UILabel>("TrainMode/lb_score");
        lbScore.text = "SCORE:0";
        // ScoreManager writes the score into this label from now on, so the label has to be found
        // and given its starting text first.
        SingletonMonoBehaviour<ScoreManager>.Instance.lbScore = lbScore;
        lbTrainScoreDesc = transform.FindComponent<UILabel>("TrainMode/lb_desc");
        ExGlobal exGlobal = SingletonScript<PMConfigReader>.Instance.exGlobal;
        // The score values come from config. NGUI tags such as [ffc000]...[-] colour the headshot
        // and one-shot values.
        lbTrainScoreDesc.text = "BODY SHOT:+" + exGlobal.BodyshotScore + " HEAD SHOT:[ffc000]+" + exGlobal.HeadshotScore + "[-], ONE SHOT KILL:[00ff00]+" + exGlobal.OneShotKillScore + "[-]";
        levelHelper = new LevelHelper(transform);

        // so that the buy/use of booster item will triggered on change
        model.Props.playingOnChange = new EventDelegate.Callback(UpdateProps);
        // The generic onChange handler is cleared. Prop changes reach this panel only through
        // playingOnChange, which is set to UpdateProps.
        model.Props.onChange = null;

        timeBg = transform.Find("gameplay_target_ui/gameplay_time_back").gameObject;
        timeIcon = transform.Find("gameplay_target_ui/gameplay_time_icon").gameObject;
        timeLabel = transform.Find("gameplay_target_ui/gameplay_time").gameObject;
        iconEnemyType = transform.FindComponent<UISprite>("gameplay_target_ui/gameplay_target_icon");
        // Each BoosterButton calls its own Update, so its count label is right as soon as it is
        // built.
        boosterGrenade = new BoosterButton(transform.Find("gameplay_edit_ui/gameplay_grenade"),
                                        SingletonScript<PMConfigReader>.Instance.prop.Grenade);
        boosterMedkit = new BoosterButton(transform.Find("gameplay_edit_ui/gameplay_health_kit"),
                                        SingletonScript<PMConfigReader>.Instance.prop.MedKit);
        lbMissionTarget = transform.Find(strMissionDesc).GetComponent<UILabel>();
        iconCrouch = transform.Find("gameplay_edit_ui/gameplay_couch_stand/gameplay_couch");
        iconStand = transform.Find("gameplay_edit_ui/gameplay_couch_stand/gameplay_stand");
        lbAmmo = transform.Find("gameplay_edit_ui/gameplay_reload/gameplay_reload_numer").GetComponent<UILabel>();

        // Crouch and jump fire on press-down, not on release (see InitPressDown).
        InitPressDown(strBtnCrouch, () =>
        {
            SingletonMonoBehaviour<PlayerMovementEffect>.Instance.Crouch();
        });
        InitPressDown(strBtnJump, () =>
        {
            SingletonMonoBehaviour<PlayerMotor>.Instance.Jump();
        });

        // Goes through the InitButton override below, which gives the button an 80% alpha default
        // colour.
        InitButton(strBtnSwithGun, BtnSwitchGun, GameObjectHelper.BtnType.None);
       
        InitButton(strBtnPause, BtnPause);
        InitButton(strBtnReload, () =>
        {
            FireButtonHandler.Instance.Reload();

        }, GameObjectHelper.BtnType.None);

        Transform tfPause = transform.Find(strBtnPause);
        if (SingletonMonoBehaviour<PlayingTutorialManager>.Instance == null)
            print("PlayingTutorialManager null");
        // The tutorial manager gets the pause button's parent object, one level above
        // gameplay_idle.
        SingletonMonoBehaviour<PlayingTutorialManager>.Instance.playingPause = tfPause.parent.gameObject;

        this.transform.AddComponentInChild<TimeCounter>("gameplay_target_ui/gameplay_time_back");

        // InitCommonWidget sets bgBlood and the crouch callback, which ResetWidget needs later.
        InitCommonWidget();
        // Each call adds a HudWidget and registers it with the tutorial manager. Reload and shoot
        // use literal keys instead of BFHudPosition constants.
        InitHudWidget(strBtnCrouch, BFHudPosition.KEY_POS_CROUCH);
        InitHudWidget("gameplay_edit_ui/gameplay_grenade/gameplay_booster_back", BFHudPosition.KEY_POS_GRENADE);
        // The health kit widget is kept so BlinkHealthKit and StopBlinkHealkit can reach it.
        healthKit = InitHudWidget("gameplay_edit_ui/gameplay_health_kit/gameplay_booster_back", BFHudPosition.KEY_POS_HEALTHKIT);
        InitHudWidget("gameplay_edit_ui/gameplay_joystick/gameplay_joystick_back", BFHudPosition.KEY_POS_JOYSTICK);
        InitHudWidget(strBtnJump, BFHudPosition.KEY_POS_JUMP);
        InitHudWidget(strBtnReload, "KEY_POS_RELOAD");
        InitHudWidget(strBtnFire, "KEY_POS_SHOOT");
        InitHudWidget(strBtnSwithGun, BFHudPosition.KEY_POS_SWITCH_GUN);
        InitHudWidget("gameplay_edit_ui/gameplay_radar/gameplay_radar", BFHudPosition.KEY_POS_RADAR);


        InitPlayerBlood();
    }

    /// <summary>
    /// The first read collects every HudWidget under the panel and caches the array. A widget added
    /// after that read is not included.
    /// </summary>
    private HudWidget[] HudWidgets
    {
        get
        {
            if (_hudWidgets == null)
            {
                _hudWidgets = gameObject.GetComponentsInChildren<HudWidget>();
            }
            return _hudWidgets;
        }
    }

    /// <summary>
    /// Blinks only while the health kit widget is active. The guide arrow shows only while the
    /// tutorial use count is at most 3: a count of 3 shows it, a count of 4 does not.
    /// </summary>
    public void BlinkHealthKit()
    {
        if (healthKit.gameObject.active)
        {
            if (Database.BFOneShot.TutorUseHealthKitCount <= 3)
            {
                gpArrowHealth.SetActiveRecursively(true);
            }
            healthKit.Blink();
        }
    }

    /// <summary>
    /// Hides the arrow and stops the blink. Reset calls this on every entry.
    /// </summary>
    public void StopBlinkHealkit()
    {
        gpArrowHealth.SetActiveRecursively(false);
        healthKit.StopBlink();
    }

    /// <summary>
    /// A missing path is skipped silently. The collider is sized to the widget so taps land on it,
    /// and the callback runs only when state is true (press), never on release.
    /// </summary>
    public void InitPressDown(string path, EventDelegate.Callback callback)
    {
        Transform tf = transform.Find(path);
        if (tf == null) return;

        BoxCollider bc = tf.gameObject.GetComponentOrNew<BoxCollider>();
        NGUITools.UpdateWidgetCollider(tf.gameObject);
        UIEventListener.Get(tf.gameObject).onPress += delegate(GameObject go, bool state)
        {
            if (state)
            {
                callback();
            }
        };
    }

    public void BtnPause()
    {
        SingletonScript<GameLoop>.Instance.Pause();
    }

    /// <summary>
    /// Builds the HP bar: a UISlider on the back sprite with the front sprite as its fill. BloodBar
    /// is set never to auto-hide. PlayerBloodBarManager gets every piece it updates.
    /// </summary>
    void InitPlayerBlood()
    {
        Transform tfVehicleHP = transform.Find("gameplay_hp_ui/gameplay_hp_bar");
        Transform tfBloodBack = transform.Find("gameplay_hp_ui/gameplay_hp_bar/gameplay_hp_progress_back");
        Transform tfBloodFore = transform.Find("gameplay_hp_ui/gameplay_hp_bar/gameplay_hp_progress_front");
        UILabel lbBloodNum = transform.Find("gameplay_hp_ui/gameplay_hp_num").GetComponent<UILabel>();

        UISlider slider = tfBloodBack.gameObject.GetComponentOrNew<UISlider>();
        slider.foregroundWidget = tfBloodFore.GetComponent<UIWidget>();
        slider.backgroundWidget = tfBloodBack.GetComponent<UIWidget>();

        BloodBar bar = tfBloodBack.gameObject.GetComponentOrNew<BloodBar>();
        bar.autoHide = false;
        bar.showDuration = 100000; // Not hide in all the time

        SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.gpVehicleHP = tfVehicleHP.GetComponent<UIWidget>();
        SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.bloodbar = bar;
        SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.lbNum = lbBloodNum;
        SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.foreSprite = bar.GetForeSprite();
    }

    /// <summary>
    /// Prepare sets this as FireButtonHandler.updateAmmo. It shows the current gun's ammo as
    /// current/clip, e.g. 12 and 30 give "12/30".
    /// </summary>
    void UpdateAmmo()
    {
        GunParm parm = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm;
        lbAmmo.text = parm.currentAmmo + "/" + parm.ClipSize;
    }

    void FullAmmo()
    {
    }

    //初始化Hud元素
    HudWidget InitHudWidget(string path, string key)
    {
        // AddComponent is used instead of a get-or-add, so a path given twice would carry two
        // HudWidgets.
        Transform tf = transform.Find(path);
        HudWidget hw = tf.gameObject.AddComponent<HudWidget>();
        hw.key = key;
        hw.enableDrag = false;
        // 将右侧控件加入到订阅队列中
        SingletonMonoBehaviour<PlayingTutorialManager>.Instance.AddWidget(hw);

        // Sets width from height times screen height over width. For example, y 0.1 at 1920x1080
        // gives x 0.05625, so both sides are 108 pixels when the parent spans the screen. Reload
        // keeps its own proportions.
        if (key != "KEY_POS_RELOAD")
        {
            hw.ParentStretch.relativeSize.x = hw.ParentStretch.relativeSize.y * ((float)Screen.height / Screen.width);
        }

        return hw;
    }

    /// <summary>
    /// Every button this class makes gets a white default colour at 0.8 alpha, the pause button
    /// included.
    /// </summary>
    protected override UIButton InitButton(string path, EventDelegate.Callback callback, GameObjectHelper.BtnType type = GameObjectHelper.BtnType.Normal)
    {
        UIButton ub = base.InitButton(path, callback, type);
        ub.defaultColor = new Color(1, 1, 1, 0.8f);
        return ub;
    }

    /// <summary>
    /// Adds the aim cross effect and drag camera only if they are missing. UpdateStandOrCrouch is
    /// registered so the crouch icons follow each finished stance change.
    /// </summary>
    private void InitCommonWidget()
    {
        bgBlood = transform.Find("gameplay_edit_ui_back");

        aimCircle = transform.Find("aim_circle");
        aimCross = transform.Find("aim_cross");
        aimCross.gameObject.GetComponentOrNew<AimCrossEffect>();

        Transform tfDragCamera = transform.Find("bg_cam_drag_controll");
        tfDragCamera.gameObject.GetComponentOrNew<DragCamera>();

        SingletonMonoBehaviour<PlayerMovementEffect>.Instance.standOrCrouchFinished = UpdateStandOrCrouch;
    }

    /// <summary>
    /// Switching is blocked while reloading or while a grenade is pulled. The tutorial gets
    /// "switch_gun" only when a switch actually happens.
    /// </summary>
    void BtnSwitchGun()
    {
        if (!HandAnimationController.Instance.IsReloading() && !FireButtonHandler.Instance.IsGrenadePull)
        {
            SingletonMonoBehaviour<PlayerDecor>.Instance.SwitchGun();
            SingletonMonoBehaviour<PlayingTutorialManager>.Instance.Signal("switch_gun");
        }
    }

    /// <summary>
    /// Hooks the ammo label updater and starts with the whole panel tree inactive.
    /// </summary>
    public override void Prepare()
    {
        FireButtonHandler.Instance.updateAmmo = UpdateAmmo;

        this.gameObject.SetActiveRecursively(false);
    }


    /// <summary>
    /// Refreshes both booster slots. It runs from props playingOnChange and from ResetUI.
    /// </summary>
    public void UpdateProps()
    {
        boosterGrenade.Update();
        boosterMedkit.Update();
    }

    /// <summary>
    /// The three time objects always share one active state.
    /// </summary>
    public void SetGpTimeActive(bool active)
    {
        timeLabel.active = timeIcon.active = timeBg.active = active;
    }

    /// <summary>
    /// One booster slot bound to a PropBean. It shows a count while stock remains and a plus icon
    /// when empty. A press buys when the count is zero and uses the booster otherwise.
    /// </summary>
    class BoosterButton
    {
        BFProps props;
        PropBean bean;
        UILabel lbNum;
        GameObject iconPlus;

        public BoosterButton(Transform root, PropBean bean)
        {
            this.bean = bean;

            props = SingletonScript<BFController>.Instance.model.Props;
            // The grenade slot reads its count from a differently named child label than the other
            // booster.
            if (bean.StringID == "Booster_Grenade")
            {
                lbNum = root.Find("gameplay_num_slow").GetComponent<UILabel>();
            }
            else
            {
                lbNum = root.Find("gameplay_num_pirece").GetComponent<UILabel>();
            }
            iconPlus = root.Find("gameplay_booster_plus").gameObject;
            GameObject go = root.Find("gameplay_booster_back").gameObject;
            GameObjectHelper.AddButtonScript(go, BtnPress, GameObjectHelper.BtnType.None);

            Update();
        }

        /// <summary>
        /// A count of 0 opens the buy screen; any other count tries to use the booster.
        /// </summary>
        void BtnPress()
        {
            if (RemainNum() == 0)
            {
                BuyBooster();
            }
            else
            {
                UseBooster();
            }
        }

        void BuyBooster()
        {
            BFModel bfModel = SingletonScript<BFController>.Instance.model;
            // Opens the buy-booster screen and passes this slot's bean to it.
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_BUY_BOOSTER, bean);
        }

        void UseBooster()
        {
            BFProps bfProps = SingletonScript<BFController>.Instance.model.Props;
            if (bean.StringID == "Booster_Grenade")
            {
                // The grenade only switches the hand to the grenade here; the count is not lowered
                // in this method.
                if (bfProps.NumGrenade > 0 && !HandAnimationController.Instance.IsReloading())
                {
                    SingletonMonoBehaviour<PlayerDecor>.Instance.SwitchGrenade();
                }
            }
            else
            {
                // The medkit is used only with stock left and health below maximum. It adds
                // bean.Attribute percent of total health, truncated: 200 total at 30 gives +60.
                // One medkit is then removed.
                if (bfProps.NumMedKit > 0
                && PlayerHealth.Instance.CurrentHealth < PlayerHealth.Instance.TotalHealth)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_HP_restore);
                    PlayerHealth.Instance.CurrentHealth +=
                        (int)(PlayerHealth.Instance.TotalHealth * bean.Attribute / 100f);
                    PlayerHealth.Instance.ShowBloodBar();
                    bfProps.ChangeMedKit(-1);

                }
            }
        }

        public void Update()
        {
            int num = RemainNum();
            lbNum.text = num.ToString();
            // Number and plus icon are also hidden when the slot's button parent is inactive. For
            // example, a count of 0 on an active parent shows only the plus icon.
            lbNum.gameObject.active = (num > 0) && lbNum.parent.gameObject.active;
            iconPlus.active = (num == 0) && lbNum.parent.gameObject.active;
        }

        public int RemainNum()
        {
            // Reads the in-game count for this bean's StringID from the shared props.
            return props.NumInGameProp(bean.StringID);
        }

    }

    public override void Reset(jalriNor.UI.IUIState state, params object[] messages)
    {
        // UIDangerWarn's blink callbacks are pointed at this instance on every entry.
        SingletonMonoBehaviour<UIDangerWarn>.Instance.healthKitBlink = BlinkHealthKit;
        SingletonMonoBehaviour<UIDangerWarn>.Instance.healthKitStopBlink = StopBlinkHealkit;
        SingletonMonoBehaviour<HitWarnManager>.Instance.HideAll();

        LevelBean leveBean = SingletonScript<LevelLoader>.Instance.LevelBean;
        // The DDA text is refreshed, but the label is set inactive again further down.
        lbDDA.text = "DDA:" + model.Train.PlayerDDA.ToString();



        // Only the first entry shows the start banner. For level order 4 or below it also updates
        // the unlock count with Order minus 1, e.g. order 3 gives 2. Later entries just hide the
        // banners.
        if (firstReset)
        {
            firstReset = false;
            levelHelper.ShowStart();
            if (leveBean.Order <= 4)
            {
                model.UpdateUnlockLevelNum(leveBean.Order - 1);
            }
        }
        else
        {
            levelHelper.Hide();
        }

        // ResetUI runs before the mission icon and widget anchors are set.
        this.ResetUI();
        // Crates and free training have their own icons; every other mission type uses the
        // wave-kill icon.
        if (leveBean.MissionType == "DestroyCrates")
        {
            iconEnemyType.spriteName = "DestoryCrates";
        }
        else if (leveBean.MissionType == "Bot_FreeTraining")
        {
            iconEnemyType.spriteName = "Bot_target";
        }
        else
        {
            iconEnemyType.spriteName = "Bot_WaveKill";
        }

        // Each widget is anchored at its saved position. The aim widget is then moved off-screen
        // to (-100, -100) and hidden.
        for (int i = 0; i < HudWidgets.Length; i++)
        {
            Vector2 v = SingletonScript<BFController>.Instance.model.BfHudPosition.GetPrefV2(HudWidgets[i].key);

            HudWidgets[i].SetAnchor(v);
            if (HudWidgets[i].key == BFHudPosition.KEY_POS_AIM)
            {
                HudWidgets[i].SetAnchor(new Vector2(-100, -100));
                HudWidgets[i].Hide();
            }
        }

        SingletonMonoBehaviour<JoyStick>.Instance.JoyStickOriginPos = SingletonScript<BFController>.Instance.model.BfHudPosition.JoyStick;
        // Runs the tutorial manager's run-out setup when the inherited isTriggerTutor flag is
        // false.
        if (!isTriggerTutor)
        {
            SingletonMonoBehaviour<PlayingTutorialManager>.Instance.SetUIRunOutTutor();
        }


        lbFps.gameObject.active = false;
        lbDDA.gameObject.active = false;

        // Ends the entry by stopping the health kit blink, refreshing the health display and
        // setting timeScale back to 1.
        StopBlinkHealkit();
        PlayerHealth.Instance.OnCurrentBloodChange();
        Time.timeScale = 1;
    }

    public void ResetUI()
    {
        ResetWidget();

        LevelBean leveBean = SingletonScript<LevelLoader>.Instance.LevelBean;
        lbMissionTarget.text = leveBean.MissionTarget;

        // When the player cannot move, the joystick is disabled here and the jump widget is hidden
        // in the loop below.
        if (!SingletonMonoBehaviour<PlayerMotor>.Instance.CanMove)
        {
            SingletonMonoBehaviour<JoyStick>.Instance.Disable();
        }

        // The map stays visible only in zombie levels.
        if (SingletonScript<LevelLoader>.Instance.GetCurrentLevelInfo().type != LevelType.ZombieMode)
        {
            SingletonMonoBehaviour<MapSystem>.Instance.Hide();
        }

        // The timer shows only when the level has a time limit above zero seconds.
        SetGpTimeActive(SingletonScript<LevelLoader>.Instance.LevelBean.TimeSec > 0);

       

        UpdateProps();

        for (int i = 0; i < HudWidgets.Length; i++)
        {
            // In TrainHP levels only shoot and reload stay visible. Other level types keep each
            // widget's current visibility.
            if (SingletonScript<LevelLoader>.Instance.GetCurrentLevelInfo().type == LevelType.TrainHP)
            {
                switch (HudWidgets[i].key)
                {
                    case "KEY_POS_SHOOT":
                    case "KEY_POS_RELOAD":
                        HudWidgets[i].Show();
                        break;
                    default:
                        HudWidgets[i].Hide();
                        break;
                }
            }

            if (!SingletonMonoBehaviour<PlayerMotor>.Instance.CanMove && HudWidgets[i].key == BFHudPosition.KEY_POS_JUMP)
            {
                HudWidgets[i].Hide();
            }
        }


        // Free training keeps the training score and hides the HP group. Other missions do the
        // reverse and turn every UIStretch under the HP group back on.
        if (leveBean.MissionType == "Bot_FreeTraining")
        {
            gpPlayerHP.SetActiveRecursively(false);
        }
        else
        {
            gpTrainScore.SetActiveRecursively(false);
            gpPlayerHP.SetActiveRecursively(true);
            UIStretch[] stretchs = gpPlayerHP.GetComponentsInChildren<UIStretch>();
            for (int i = 0; i < stretchs.Length; i++)
            {
                stretchs[i].enabled = true;
            }
        }

    }

    protected override void OnClose()
    {
        base.OnClose();
        // Player rotation is closed after the base close logic runs.
        SingletonMonoBehaviour<PlayerMotor>.Instance.CloseRotate();
    }

    /// <summary>
    /// Sets the camera to normal mode, restores the aim cross, hides the blood background and syncs
    /// the crouch icons.
    /// </summary>
    void ResetWidget()
    {
        SingletonScript<GunCameraSwich>.Instance.NormalMode();
        SingletonMonoBehaviour<UIManager>.Instance.setAimCross();
        bgBlood.gameObject.active = false;
        UpdateStandOrCrouch();

    }

    public void UpdateStandOrCrouch()
    {
        // The crouch icon shows while the player stands and the stand icon while crouched. Both
        // also need the crouch icon's parent to be active.
        iconCrouch.gameObject.active = !SingletonMonoBehaviour<PlayerMovementEffect>.Instance.IsCrouched && iconCrouch.parent.active;
        iconStand.gameObject.active = SingletonMonoBehaviour<PlayerMovementEffect>.Instance.IsCrouched && iconCrouch.parent.active;
    }

    public void NextWave(int wave)
    {
        levelHelper.ShowNext(wave);
    }

    /// <summary>
    /// Timed banner overlay for the level start, waves, boss objectives and training.
    /// </summary>
    class LevelHelper
    {
        GameObject bgWhite;
        GameObject bgTip;
        GameObject bossTitle;
        GameObject bossTip;

        UILabel lbTip;
        UILabel lbBossTip;

        UILabel lbTrainHP;

        public LevelHelper(Transform root)
        {
            bgWhite = root.FindChild("bg_white").gameObject;
            bgTip = root.FindChild("bg_level_tip").gameObject;
            lbTip = bgTip.transform.FindChild("lb_tip").GetComponent<UILabel>();

            lbTrainHP = bgTip.transform.FindComponent<UILabel>("lb_train_hp");


            bossTitle = bgTip.transform.FindChild("lb_boss_title").gameObject;
            bossTip = bgTip.transform.FindChild("lb_boss_tip").gameObject;
            lbBossTip = bossTip.GetComponent<UILabel>();
        }

        public void Hide()
        {
            // Every Hide sets timeScale back to 1 and turns off all banner parts.
            Time.timeScale = 1f;

            lbTrainHP.gameObject.active = lbTip.gameObject.active = bgTip.active = bgWhite.active = false;
            bossTitle.active = bossTip.active = false;
        }

        /// <summary>
        /// Wave-kill missions show "WAVE n". Other missions show "FIND NEXT TARGET", hidden at once
        /// when wave is 1 or less. The banner is hidden after 1 second through ExecDelay, while the
        /// boss and training banners use ExecRealTimeDelay.
        /// </summary>
        public void ShowNext(int wave)
        {
            bossTitle.active = bossTip.active = false;

            bgWhite.active = lbTip.gameObject.active = bgTip.active = true;
            lbTrainHP.gameObject.active = false;
            if (SingletonScript<LevelLoader>.Instance.LevelBean.MissionType == "Bot_WaveKill")
            {
                lbTip.text = "WAVE " + wave;
            }
            else
            {
                lbTip.text = "FIND NEXT TARGET";
                if (wave <= 1)
                {
                    Hide();
                }
            }
            SingletonScript<Handler>.Instance.ExecDelay(1f, () =>
            {
                Hide();
            });
        }

        /// <summary>
        /// Shows a text for each known objective. An unknown mission type keeps the label's
        /// previous text. The banner is hidden after 1 second.
        /// </summary>
        public void ShowBossTip(string missionType)
        {
            lbTip.gameObject.active = false;
            bossTitle.active = bossTip.active = bgWhite.active = bgTip.active = true;
            lbTrainHP.gameObject.active = false;
            if (missionType == "ProtectAndKillAllEnemy")
            {
                lbBossTip.text = "Progect the hostages";
            }
            else if (missionType == "DestroyCrates")
            {
                lbBossTip.text = "Destory the crates";
            }
            else if (missionType == "StopEnemy")
            {
                lbBossTip.text = "Safeguard the bombsite";
            }

            SingletonScript<Handler>.Instance.ExecRealTimeDelay(1f, () =>
            {
                Hide();
            });
        }

        /// <summary>
        /// Shows only the training label on the tip background, then hides it after 1 second.
        /// </summary>
        void TrainHP()
        {
            bgWhite.active = bossTitle.active = false;
            bossTip.active = false;
            lbBossTip.gameObject.active = false;
            lbTip.gameObject.active = false;


            bgTip.active = true;
            lbTrainHP.active = true;

            SingletonScript<Handler>.Instance.ExecRealTimeDelay(1f, () =>
            {
                Hide();
            });
        }

        /// <summary>
        /// Picks the start banner. Wave and find missions with one wave show nothing. With more
        /// waves they show wave 1 and play the round sound: EnemyWave 3 shows "WAVE 1" for wave
        /// kill and "FIND NEXT TARGET" for find-and-kill.
        /// </summary>
        public void ShowStart()
        {
            LevelBean leveBean = SingletonScript<LevelLoader>.Instance.LevelBean;

            if (leveBean.MissionType == "Bot_WaveKill" || leveBean.MissionType == "Bot_FindAndKill")
            {
                if (leveBean.EnemyWave <= 1)
                {
                    this.Hide();
                }
                else
                {
                    this.ShowNext(1);
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_new_round);
                }
            }
            else if (leveBean.MissionType == "ProtectAndKillAllEnemy"
                        || leveBean.MissionType == "DestroyCrates"
                        || leveBean.MissionType == "StopEnemy")
            {
                // The three objective missions get the boss tip and the round sound.
                this.ShowBossTip(leveBean.MissionType);
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_new_round);
            }
            else if (leveBean.MissionType == "Bot_FreeTraining")
            {
                // Free training gets the training banner and the round sound; any other mission
                // type just hides the banners.
                this.TrainHP();
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_new_round);
            }
            else
            {
                this.Hide();
            }
        }
    }
}
