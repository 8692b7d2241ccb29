/*
 * Runs the end-of-level results panel. Reset reads the win flag from its messages and works out
 * stars and rewards for a normal, training or daily-event level. It credits them to the model at
 * most once per instance, then on the first Reset only it starts Animate, which slows time, tweens
 * the title in and chains into AnimateShowTargetRewardBtn to reveal stars, mission ticks, rewards
 * and finally the buttons. The nested MissionTarget, EasyMode and ExtraReward classes each wrap a
 * group of child widgets that the constructor finds once. The static lockRestart2Easymode2Continue
 * flag is cleared on each Reset and lets only the first press of Continue, Restart or easy mode
 * act.
 */
using System.Collections;
using Database;
using Game;
using UnityEngine;
using jalriNor.Async;
using jalriNor.Cs;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;
using Assets.Scripts.LevelEditor;

public class UIWinLoseState : AbsPanelState {
	private GameObject	gpDailyEventRewards;
    /// <summary>
    /// One big star sprite per star level, filled in the constructor from the children
    /// winlose_star1 to winlose_star3.
    /// </summary>
    private UISprite[] 	stars 				= new UISprite[3];
    private UILabel 	lbTotalReward;
    private UILabel 	lbLoseReason;
    private UILabel 	lbRestartCost;
    private UILabel 	lbReward;
    private UILabel 	lbMaxHP;
    private UILabel 	lbEnergyNum;
    private UILabel 	lbBestScore;
    /// <summary>
    /// Child paths under this panel's transform, resolved with transform.Find or passed to
    /// InitButton.
    /// </summary>
    private string 		strBtnContinue 		= "winlose_continue/winlose_continue_d0";
    private string 		strBtnRestart 		= "winlose_restart/winlose_restart_back";
    private string 		strNumReward 		= "winlose_num_reward";
    private string 		strWinTitle 		= "winlose_win_title";
    private string 		strLoseTitle 		= "winlose_lose_title";
    private string 		strLoseReason 		= "winlose_lose_reseaon";

    /// <summary>
    /// Shared with the nested EasyMode class. Each of the three button handlers returns at once if
    /// it is set, and otherwise sets it, so repeated taps during a scene transition do nothing.
    /// Reset clears it.
    /// </summary>
    public static bool lockRestart2Easymode2Continue = false;

	private GameObject	titleWin;
    private GameObject	titleLose;

    private GameObject 	titleTrain;
    private GameObject 	iconHPInc;
    private GameObject 	iconEnergy;
    private GameObject 	iconEnergyReward;

    private GameObject 	gpContinue;
    private GameObject 	gpRestart;
    private GameObject 	gpParticle;
    private GameObject	bgBlack;

    private GameObject[] winParticle;
    /// <summary>
    /// Number of particle children named p0, p1 and so on under ParticleCamera; with 2 the children
    /// are p0 and p1.
    /// </summary>
    private int 		 pNum = 2;

    private UISprite 	iconBuckReward;

    private UIAnchor 		anchorTitleWin;
    private UIAnchor 		anchorTitleTrain;

    private EasyMode        easyMode;

    private ExtraReward     extraReward;


    /// <summary>
    /// Final relative anchor offsets that the title tweens in Animate move to, starting from x =
    /// -0.4.
    /// </summary>
    private Vector2 		titleWinAnchorPos;
    private Vector2 		trainAnchorPos;

    private bool 			isWin;
    /// <summary>
    /// Guards every currency, star and HP credit in Reset and ClaimDailyEventReward, so a later
    /// Reset on the same instance only redraws labels.
    /// </summary>
    private bool 			isClaimedReward;
    /// <summary>
    /// Latched to true once the model reports a first three-star finish for this level; nothing
    /// here sets it back to false.
    /// </summary>
    private bool 			isFirst3Star;
    /// <summary>
    /// isGoRate, isShowAd and isShowFeatureView are decided on the first Reset and read only at the
    /// end of AnimateShowTargetRewardBtn.
    /// </summary>
    private bool 			isGoRate;
    private bool 			isShowAd;
    private bool            isShowFeatureView;

	/// <summary>
	/// Cleared in the constructor and on the first Reset; set when a non-training level is won
	/// while its stored star count is zero or below.
	/// </summary>
	public static  bool		isFirstWin;
	/// <summary>
	/// True until the first Reset. Only that Reset sets the rate, ad and feature-view flags and
	/// plays the animation; later Resets show the black background at once.
	/// </summary>
	private  bool   		isFirst = true;

	/// <summary>
	/// Set when the reveal coroutine shows an ad itself, so that ShowAdmobFB does not show another
	/// one when a button is pressed.
	/// </summary>
	private bool 			isShowCrossAd;


    public UIWinLoseState(string key, bool hasTopBar) : base(key, hasTopBar) {

		isFirstWin 	= false;

		gpDailyEventRewards = transform.Find("gp_dailyevent_rewards").gameObject;

        lbBestScore     = transform.FindComponent<UILabel>("winlose_best_score");

        extraReward     = new ExtraReward(transform);

        iconEnergyReward= transform.Find("winlose_energy").gameObject;
        iconEnergy      = transform.Find("winlose_energy_icon").gameObject;

        lbEnergyNum     = transform.FindComponent<UILabel>("winlose_num_energy");

        easyMode        = new EasyMode(transform, this);
        iconHPInc       = transform.Find("winlose_icon_hp_inc").gameObject;
        lbMaxHP         = transform.FindComponent<UILabel>("winlose_lb_max_hp");
            
        // Looked up by global name and may be absent. In that case winParticle stays null and
        // CloseWinParticle returns early. When present, the particles stay inactive until the win
        // tween finishes.
        gpParticle = GameObject.Find("ParticleCamera");
        if(gpParticle != null)
        {
	        winParticle = new GameObject[pNum];
	        for (int i = 0; i < pNum;i++)
	        {
	            winParticle[i] = gpParticle.transform.Find("p" + i).gameObject;
	        }
	        gpParticle.SetActiveRecursively(false);

   		}

        bgBlack 		= transform.Find("winlose_edit_ui_back").gameObject;
        gpContinue 		= transform.Find("winlose_continue").gameObject;
        lbReward		= transform.FindComponent<UILabel>("winlose_reward");

        titleTrain      = transform.Find("winlose_train_title").gameObject;
        anchorTitleTrain= titleTrain.GetComponent<UIAnchor>();
        // Keeps the anchor reapplying its offset every update, so the TweenAnchor changes made in
        // Animate move the title.
        anchorTitleTrain.runOnlyOnce = false;

        // x 0.5, y 0.7: the training title ends centred horizontally and at 70% of the height.
        trainAnchorPos  = new Vector2(0.5f, 0.7f);

        iconBuckReward  = transform.FindComponent<UISprite>("winlose_bucks_icon");

        gpRestart 		= transform.Find("winlose_restart").gameObject;
        lbTotalReward 	= transform.Find(strNumReward).GetComponent<UILabel>();
        lbLoseReason	= transform.Find(strLoseReason).GetComponent<UILabel>();

        titleWin 		= transform.Find(strWinTitle).gameObject;
        titleLose 		= transform.Find(strLoseTitle).gameObject;

        anchorTitleWin 	= titleWin.GetComponent<UIAnchor>();
        anchorTitleWin.runOnlyOnce = false;

        titleWinAnchorPos 	= new Vector2(0.499375f, 0.7270833f);

        lbRestartCost	= transform.FindComponent<UILabel>("winlose_restart/winlose_cost_num");

        // The child names are one-based (winlose_star1 to winlose_star3), so index i - 1 fills
        // slots 0 to 2.
        for (int i = 1; i <= 3; i++) {
            stars[i-1]  = transform.FindComponent<UISprite>("winlose_star/winlose_star" + i + "/winlose_star_big");
        }

        for (int i = 1; i <= 3; i++) {
            missionTargets[i-1]  = new MissionTarget(transform.Find("winlose_target" + i));
        }

        InitButton(strBtnContinue, BtnContinue, GameObjectHelper.BtnType.Normal);
        InitButton(strBtnRestart, BtnRestart, GameObjectHelper.BtnType.Normal);
    }

    /// <summary>
    /// These properties re-read their singletons on every access, so they always reflect the level
    /// that is loaded when Reset or the coroutines run.
    /// </summary>
    LevelMissionManager             levelMission { get { return SingletonMonoBehaviour<LevelMissionManager>.Instance; } }
    LevelBean                       level { get { return SingletonScript<LevelLoader>.Instance.LevelBean; } }
    /// <summary>
    /// Zero-based index used for the model's star storage: Order 1 gives 0 and Order 5 gives 4.
    /// </summary>
    int                             levelIdx {
        get{
            return level.Order - 1;
        }
    }

    ExGlobal                        global { get { return SingletonScript<PMConfigReader>.Instance.exGlobal; } }

    private MissionTarget[] missionTargets = new MissionTarget[3];

    /// <summary>
    /// One mission row. For normal levels rows 0, 1 and 2 show kills, time, and headshots or the
    /// pistol-only rule. For training they show kills, headshots and accuracy.
    /// </summary>
    class MissionTarget {
        GameObject      bg;
        public UISprite tick;

        /// <summary>
        /// Read by AnimateShowTargetRewardBtn to decide whether a tick plays a sound.
        /// </summary>
        public bool     isFullFill;

        UILabel lbType;
        UILabel lbNum;

        /// <summary>
        /// Set to false only for the pistol-only row, so ShowAllExceptTick keeps its count label
        /// hidden.
        /// </summary>
        bool     showNum;

        public MissionTarget(Transform gp) {
            bg              = gp.Find("winlose_target_slot").gameObject;
            tick            = gp.FindComponent<UISprite>("winlose_target_ok");
            lbType          = gp.Find("winlose_target_text").GetComponent<UILabel>();
            lbNum           = gp.Find("winlose_target_count").GetComponent<UILabel>();
        }

        /// <summary>
        /// Keeps the tick hidden so the reveal coroutine can pop each tick in one by one.
        /// </summary>
        public void ShowAllExceptTick() {
            bg.active       = 
            lbType.gameObject.active = true;

            lbNum.gameObject.active = showNum;

            tick.gameObject.active  = false;
        }

        public void ShowBgBlueBar() {
            bg.active               = true;;
        }

        public void HideAll() {
            bg.active = lbNum.gameObject.active = lbType.gameObject.active = tick.gameObject.active = false;
        }

		public void ShowTick() {
			tick.gameObject.active = true;
		}

        /// <summary>
        /// Sets the tick sprite and the label texts. color is an NGUI colour tag closed by [-]:
        /// green if fulfilled, red otherwise. For example, 12 kills against a target of 15 gives
        /// "[ff8878]12[-]/15" when not fulfilled.
        /// </summary>
        public void SetMission(bool isFulfill, int idx, LevelBean bean) {
            isFullFill          = isFulfill;

            showNum             = true;

            tick.spriteName 	= isFulfill? "target_ok" : "failed_1";

            string color;
            if(isFulfill)
                color = "[54ee99]";
            else
                color = "[ff8878]";

            LevelMissionManager lm = SingletonMonoBehaviour<LevelMissionManager>.Instance;
            if (idx == 0) {
                // Training rows show raw counts with no target and no colour.
                if(bean.MissionType == "Bot_FreeTraining") {
					lbType.text = "KILLED:";
                    lbNum.text = lm.TotalDeadEnemyNum.ToString();
                } else {
					lbType.text = "KILLED:";
					lbNum.text = color + lm.TotalDeadEnemyNum +  "[-]/" + bean.Star1Kill;
				}
            } else if (idx == 1) {
                if(bean.MissionType == "Bot_FreeTraining") {
					lbType.text = "HEADSHOTS:";
                    lbNum.text = lm.HeadHitNum.ToString();
					
                } else {
					lbType.text = "TIME:";
                    lbNum.text = color + lm.UsedTime + "s[-]/" + bean.Star2Secs + "s";
                }
            } else if (idx == 2) {
                if(bean.MissionType == "Bot_FreeTraining") { 
					lbType.text = "ACCURACY:";
                    float accuracy;

                    // With zero shots the accuracy is 0 rather than a division by zero. For
                    // example, 8 head hits and 12 body hits over 40 shots give 20 / 40 × 100,
                    // shown as "50.00%".
                    if(lm.TotalShotNum <= 0 ) {
                        accuracy = 0;
                    } else {
                        accuracy = (lm.HeadHitNum + lm.BodyHitNum) * 1f / lm.TotalShotNum * 100;
                    }

                    lbNum.text = string.Format("{0:F2}%", accuracy);
                }else if (bean.Star3Headshots < 0 ) {
                    lbType.text = "USE PISTOL ONLY";
                    lbNum.gameObject.active = false;
                    showNum                 = false;
                } else {
					lbType.text = "HEADSHOTS:";
					lbNum.text  = color + lm.HeadHitNum + "[-]/" + bean.Star3Headshots.ToString();
					lbNum.gameObject.active = true;
                }
            }
        }
    }

    /// <summary>
    /// Offers a replay of the current level in easy mode for gold. The cost comes from the config
    /// currency amount times the level's ratio.
    /// </summary>
    class EasyMode {
        private GameObject gpEasyMode;
        private UILabel     lbDesc;
        private UILabel     lbCost;

        private int         goldCostNum;

        UIWinLoseState winLoseState;

        public EasyMode(Transform root, UIWinLoseState uiWinLoseState) {
            winLoseState = uiWinLoseState;
            gpEasyMode = root.FindChild("winlose_easymode").gameObject;
            lbDesc = root.FindComponent<UILabel>("lb_easymode_desc");

            lbCost = root.FindComponent<UILabel>("winlose_easymode/winlose_cost_num");

            Transform tf = gpEasyMode.transform.FindChild("winlose_restart_back");

            tf.gameObject.AddButtonScript(BtnStartEasyMode, GameObjectHelper.BtnType.None);
        }

        /// <summary>
        /// Shares the static lock with Continue and Restart, so only the first of the three presses
        /// acts.
        /// </summary>
        void BtnStartEasyMode() {
            if (lockRestart2Easymode2Continue)
                return;

            lockRestart2Easymode2Continue = true;

            // A negative amount spends gold. The scene change only happens when ChangeGold reports
            // success.
            bool succ = SingletonScript<BFController>.Instance.ChangeGold(-goldCostNum, null, "EasyMode");

            if (succ) {
                winLoseState.ShowAdmobFB();

                // Inside the transition callback, the current level's ID and true are passed as
                // the Loading scene's parameter before the Loading scene is entered.
                SingletonMonoBehaviour<TransitionManager>.Instance.Transition(() => {
                    Singleton<SceneManager>.Instance.SetSceneParam("Loading", new Manager.MySceneParm(SingletonScript<LevelLoader>.Instance.LevelBean.LevelID, true));
                    SingletonScript<brinenor.scene.SceneSwitcher>.Instance.EnterScene("Loading");
                }, true);
            }
        }

        public void SetVisible(bool visible) {
            gpEasyMode.SetActiveRecursively(visible);
            lbDesc.gameObject.active = visible; 

            // The config fractions are shown as rounded percentages; an attack decrease of 0.25
            // reads "-25%".
            if(visible)
                lbDesc.text = string.Format("Enemy(Attack -{0}%,Run Speed -{1}%)",
                    Mathf.RoundToInt( PrefabSingleton<GlobalConfig>.Instance.EasyEnemeyAttackDec * 100),
                    Mathf.RoundToInt( PrefabSingleton<GlobalConfig>.Instance.EasyEnemeyRunDec * 100));
        }

        public void SetCost(LevelBean level) {
            // The cast truncates. For example, NumCurrency 30 with ratio 1.5 gives 45, and with
            // ratio 0.33 gives 9.9, shown as 9.
            goldCostNum = (int) (SingletonScript<PMConfigReader>.Instance.prop.EasyMode.NumCurrency * level.EasyModeCostRatio);
            lbCost.text = goldCostNum.ToString();
        }
    }

    /// <summary>
    /// Bonus banner showing a gold amount. isShow tells the reveal coroutine to bring it back in
    /// with a sound after Animate has hidden it.
    /// </summary>
    class ExtraReward {
        GameObject      gp;

        UILabel         lbName;
        UILabel         lbNumGold;

        public bool isShow;

        public ExtraReward(Transform root) {
            gp = root.Find("gp_new_record").gameObject;

            lbName      = root.FindComponent<UILabel>("gp_new_record/icon_medal/lb_name");
            lbNumGold   = root.FindComponent<UILabel>("gp_new_record/bg/lb_num");
        }

        public void SetVisible(bool visible) {
            gp.gameObject.SetActiveRecursively(visible);
        }

        /// <summary>
        /// Makes the banner visible at once. On the first Reset, Animate hides it again and
        /// AnimateShowTargetRewardBtn shows it near the end of the reveal.
        /// </summary>
        public void Show(string text, int numGold) {
            isShow = true;
            SetVisible(true);
            lbName.text     = text;
            lbNumGold.text  = "+" + numGold;
        }
    }

    /// <summary>
    /// Stops the win particles, may show an ad through ShowAdmobFB, then leaves the level through
    /// GameLoop.Exit.
    /// </summary>
    private void BtnContinue() {
        if (lockRestart2Easymode2Continue)
            return;

        lockRestart2Easymode2Continue = true;

        CloseWinParticle();
        ShowAdmobFB();
        
        SingletonScript<GameLoop>.Instance.Exit();
    }

    /// <summary>
    /// Same lock and ad check as Continue, then replays through GameLoop.Retry.
    /// </summary>
    private void BtnRestart() {
        if (lockRestart2Easymode2Continue)
            return;

        lockRestart2Easymode2Continue = true;
        
        ShowAdmobFB();
        
        SingletonScript<GameLoop>.Instance.Retry();
    }

    /// <summary>
    /// Keeps the whole panel and its children inactive until Reset fills it in.
    /// </summary>
    public override void Prepare() {
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// The restart cost is the level's energy cost times the failed-replay discount, truncated. For
    /// example, 5 × 0.6 gives "-3".
    /// </summary>
    void SetRestartButton(bool win) {
        LevelBean level = SingletonScript<LevelLoader>.Instance.LevelBean;

        lbRestartCost.text = "-" + (int)(level.EnergyCost * SingletonScript<PMConfigReader>.Instance.exGlobal.FailedReplayEnergyDiscount);
        // Restarting is free for the daily-event level and for any of the first four levels whose
        // stored star count is zero or below.
        if (level.LevelID == Level.DailyEventLevelID ||
            (level.Order <= 4 && SingletonScript<BFController>.Instance.model.GetStarOfLevel(level.Order - 1) <= 0))
        {
            lbRestartCost.text = "-0";
        }


        // The restart group is shown only after a loss outside training.
        gpRestart.SetActiveRecursively(!win &&
                                       SingletonScript<LevelLoader>.Instance.GetCurrentLevelInfo().type != Assets.Scripts.LevelEditor.LevelType.TrainHP);
    }

    /// <summary>
    /// Only a loss gets a reason text, looked up from the mission type and the fail info.
    /// </summary>
    void SetFailText() {
        if(!isWin)
        {
            LevelBean level = SingletonScript<LevelLoader>.Instance.LevelBean;
            lbLoseReason.text = SingletonScript<PMConfigReader>.Instance.failedText.GetFailText(level.MissionType, SingletonMonoBehaviour<LevelMissionManager>.Instance.FailInfo.info);
        }
    }
    
    

	public override void Reset (IUIState state, params object[] messages)
    {
        lockRestart2Easymode2Continue = false;		
        SingletonMonoBehaviour<PlayerMotor>.Instance.ResetMove();
        SingletonMonoBehaviour<JoyStick>.Instance.Hide();
        SingletonMonoBehaviour<PlayingTutorialManager>.Instance.Hide();
        SingletonMonoBehaviour<PlayerMovementEffect>.Instance.StopMoving();
		SingletonMonoBehaviour<SoundManager>.Instance.TurnPlayerDanger (false);

        // messages[0] must be a bool. With no messages, isWin keeps its previous value, which is
        // false before the first Reset.
        if(messages.Length > 0) {
            isWin = (bool) messages[0];
        }

		SetRestartButton (isWin);


		bool isFirstRate = false;
    	bool isShowParticle = false;
        // Only the first Reset on this instance logs first completions, decides the rate and ad
        // flags, and requests the animation.
        if(isFirst) {
	    	isFirstWin = false;
        	isShowParticle = true;
	    	isFirst = false;
	    	
	    	LevelLoader.CurrentLevelInfo info = SingletonScript<LevelLoader>.Instance.GetCurrentLevelInfo();
	    	if(info.type == LevelType.TrainHP) {
	    		
	    	} else {
				if(isWin) {
					// first win
					int star = SingletonScript<BFController>.Instance.model.GetStarOfLevel(SingletonScript<LevelLoader>.Instance.LevelBean.Order - 1);
					// A stored star count of -1 triggers the first-completion log. Both -1 and 0
					// count as a first win, because the credit step below writes 0 on any finish
					// before writing the earned stars.
					if(star == -1) {           
						Singleton<FlurryLogger>.Instance.Level_Complete_First(level.Order.ToString());
					}
				
					if(star <= 0) {           
						isFirstWin = true;
						Singleton<FlurryLogger>.Instance.Level_Complete_First_istar(level.Order.ToString());


					}
				}
			}

	        // Winning level 1 before it holds any stars asks for the rate screen and then
	        // suppresses the feature view and the ads. Every other first Reset enables both.
	        isShowAd = isShowFeatureView = isGoRate = false;

	        // This runs before the star credit further down, so a value of zero or below still
	        // means the level was not starred yet.
	        if (level.Order == 1 && isWin && model.GetStarOfLevel(levelIdx) <= 0) {
	            isFirstRate = true;
	            isGoRate    = true;
	        }

	        if(!isFirstRate)
	        	isShowFeatureView = true;
	        if(!isFirstRate)
	        	isShowAd = true;
        }

        SetFailText();

        int numStarLevel = 0;
        bool isTrain = false;

        // Every optional piece starts hidden; each branch turns on what it needs.
        gpDailyEventRewards.SetActiveRecursively(false);

        lbBestScore.gameObject.active = false;
        extraReward.isShow = false;
        extraReward.SetVisible(false);

        // Training branch: it always counts as three stars with all targets fulfilled, and the
        // reward is max HP plus energy instead of cash.
        if(SingletonScript<LevelLoader>.Instance.GetCurrentLevelInfo().type == LevelType.TrainHP) {
            iconEnergy.active = iconEnergyReward.active = lbEnergyNum.gameObject.active= true;
            easyMode.SetVisible(false);
            iconHPInc.gameObject.active = true;
            lbMaxHP.gameObject.active = true;
            lbReward.text = "MAX HP:";

            isTrain = true;

            titleTrain.active = true;
            titleWin.gameObject.active = false;
            titleLose.gameObject.active = false;

            iconBuckReward.gameObject.active = false;
            numStarLevel = 3;

            for (int i = 0; i < 3; i++) {
                stars[i].gameObject.active = false;
                missionTargets[i].SetMission(true, i, level);
            }

            lbLoseReason.gameObject.active = true;

            // For example, headshot score 10 × 5 hits + body score 4 × 10 hits + one-shot score 20
            // × 2 kills gives 130.
            int score = global.HeadshotScore * levelMission.HeadHitNum + 
                global.BodyshotScore * levelMission.BodyHitNum + 
                global.OneShotKillScore * levelMission.OneShotKillNum;

            // score × MaxHPPerScore, clamped to the per-training range and then truncated. For
            // example, 130 × 0.1 = 13 stays 13 inside a range of 5 to 20. The gain becomes 0 once
            // the model is at max HP.
            int hp = (int)Mathf.Min(Mathf.Max(global.MinHPPerFreeTraining, score * global.MaxHPPerScore), global.MaxHPPerFreeTraining);
            if(model.IsReachMaxHP()) {
                hp = 0;
            }

            // Energy is truncated first and then clamped, so 130 × 0.05 = 6.5 becomes 6 before the
            // clamp.
            int energy = (int) (score * global.EnergyPerScore);
            energy = Mathf.Clamp(energy, global.MinEnergyPerFreeTraining, global.MaxEnergyPerFreeTraining);

            lbLoseReason.text = "SCORE: " + score;
            lbTotalReward.text = hp.ToString();
            lbEnergyNum.text = "+" + energy;

            // Credits energy and HP once. A new high score also adds the record gold and shows the
            // NEW RECORD banner.
            if (!isClaimedReward) {
                model.Energy += energy;
                model.HP += hp;
                isClaimedReward = true;

                model.Train.UpdateData(score);
                if(model.Train.UpdateHighScore(score)) {
                    int numGold = SingletonScript<PMConfigReader>.Instance.exGlobal.NewRecordGold;
                    extraReward.Show("NEW RECORD", numGold);
                    BFModel.Gold += numGold;
                }
            }

            lbBestScore.text = "BEST SCORE:" + model.Train.BestScore;
            lbBestScore.gameObject.active = true;

            lbMaxHP.text = model.HP.ToString();
        } else {
            // Normal levels; the daily-event level takes the else branch below.
            if(level.LevelID != Level.DailyEventLevelID) {
                iconEnergy.active = iconEnergyReward.active = lbEnergyNum.gameObject.active= false;
                iconHPInc.gameObject.active = false;
                lbMaxHP.gameObject.active = false;
                lbReward.text = "REWARD:";

                titleTrain.active = false;
                titleTrain.active = false;

                iconBuckReward.gameObject.active = true;

                // Scaling example: a base of 100 with 3 stars and a three-star ratio of 2 gives
                // 200; a loss with a failed ratio of 0.3 gives 30.
                int numReward = level.NumReward;

                // Winning earns the first star; the time and headshot rules can add one each.
                numStarLevel = 1;

                bool[] isFullFillMissions = new bool[3];

                easyMode.SetVisible(!isWin);
                easyMode.SetCost(level);
                if(isWin) { 
                    isFullFillMissions[0] = true;
                    // The cast truncates the finishing time, so 45.9 s counts as 45 against a
                    // Star2Secs of 45.
                    if((int)levelMission.SuccessUseTimeSec <= level.Star2Secs) {
                        isFullFillMissions[1] = true;
                        numStarLevel++;
                    }
                    // The first condition is the pistol-only rule; the second needs at least
                    // Star3Headshots head hits.
                    if((level.Star3Headshots < 0 && !levelMission.isDamgeWithMachineGun) ||
                            (level.Star3Headshots >= 0 && levelMission.HeadHitNum >= level.Star3Headshots)) {
                        isFullFillMissions[2] = true;
                        numStarLevel++;
                    }

                    if(numStarLevel == 2) {
                        numReward = (int) (numReward * global.Level2StarRewardRatio);
                    } else if(numStarLevel == 3) {
                        numReward = (int) (numReward * global.Level3StarRewardRatio);
                    }
                } else {
                    numReward = (int) (numReward * global.FailedRewardRatio);
                }

                lbTotalReward.text = numReward.ToString();

                // On a loss the stars are hidden, but their colours are still set.
                for (int i = 0; i < stars.Length; i++) {
                    stars[i].gameObject.active = isWin;
                    stars[i].color = (i < numStarLevel) ? Color.yellow : Color.white;
                }

                for (int i = 0; i < 3; i++) {
                    missionTargets[i].SetMission(isFullFillMissions[i], i, level);
                }

                if(!isFirst3Star) {
                    isFirst3Star = model.IsFirst3Star(levelIdx);
                }

                if(isWin && numStarLevel == 3 && isFirst3Star) {
                    extraReward.isShow = true;
                    extraReward.Show("ALL STARS", global.First3StarGold);
                }

                // Writing 0 first records a finished attempt even on a loss, and a win then
                // overwrites it with the earned stars. Unlocking here applies only from index 4,
                // which is Order 5.
                if (!isClaimedReward) {
                    SingletonScript<BFController>.Instance.model.SetStarOfLevel(levelIdx, 0);
                    if (isWin) {
                        SingletonScript<BFController>.Instance.model.SetStarOfLevel(levelIdx, numStarLevel);
                        if(levelIdx >= 4) {
                            SingletonScript<BFController>.Instance.model.UpdateUnlockLevelNum(levelIdx);
                        }
                        if(numStarLevel == 3 && isFirst3Star) {
                            BFModel.Gold += global.First3StarGold;
                        }
                    }

                    isClaimedReward = true;
                    // Cash is added on wins and losses alike, using the scaled numReward.
                    BFModel.Cash += numReward;
                }
            } else {
                ClaimDailyEventReward();
            }
		}

		// On the first Reset the black background waits until Animate has run its slow-motion
		// pause; later Resets show it at once and do not animate.
		bgBlack.active = isShowParticle == false;
		if(isShowParticle == true)
	        SingletonScript<Handler>.Instance.StartCoroutineWrapper(Animate(isTrain, isWin, numStarLevel));
	}

	/// <summary>
	/// Runs at most once per instance. A win grants the current reward by its type and marks it
	/// claimed; a loss only sets the claimed flag.
	/// </summary>
	private void ClaimDailyEventReward() {
		if(!isClaimedReward)
		{
			if(isWin) {
		        SingletonScript<DailyEventLevelFactory>.Instance.ClearCached();

                // A reward type that is none of the three cases grants nothing but is still passed
                // to BFDailyEvent.ClaimReward.
                switch((EventRewardType)BFDailyEvent.CurrentRewardType) {
	                case EventRewardType.CASH: 
	                    SingletonScript<BFController>.Instance.ChangeCash(BFDailyEvent.CurrentRewardNum, "DailyEvent");
	                    break;
	                case EventRewardType.ENERGY:
	                    SingletonScript<BFController>.Instance.ChangeEnergy(BFDailyEvent.CurrentRewardNum, false);
	                    break;
	                case EventRewardType.GOLD:
	                    SingletonScript<BFController>.Instance.ChangeGold(BFDailyEvent.CurrentRewardNum, null, "DailyEvent");
	                    break;
	            }

	            BFDailyEvent.ClaimReward();
			}

			isClaimedReward = true;
		}
	}


	/// <summary>
	/// Hides everything that Reset switched on, then runs the game at 0.3 time scale for 0.2 s in
	/// training or 2 s otherwise, measured with WaitForRealSeconds. It then restores normal time
	/// and brings in the title.
	/// </summary>
	private IEnumerator Animate(bool isTrain, bool isWin, int starNum) {
        lbBestScore.gameObject.active = false;

        extraReward.SetVisible(false);

        iconEnergyReward.active = iconEnergy.active = lbEnergyNum.gameObject.active = false;

        easyMode.SetVisible(false);

        iconHPInc.gameObject.active = false;
        lbMaxHP.gameObject.active = false;

        // Both titles start at x = -0.4 so the tween can slide them to their final anchor
        // positions.
        anchorTitleWin.relativeOffset.x     = anchorTitleTrain.relativeOffset.x = -0.4f;
        titleTrain.gameObject.active        = titleWin.active = titleLose.active = false;

        for(var i=0; i<missionTargets.Length; i++) {
            missionTargets[i].HideAll();
            stars[i].gameObject.active  = false;
        }

        lbReward.gameObject.active = lbTotalReward.gameObject.active = iconBuckReward.gameObject.active = false;

        gpContinue.SetActiveRecursively(false);
        gpRestart.SetActiveRecursively(false);
        lbLoseReason.gameObject.active = false;


        Time.timeScale = 0.3f;
        SingletonMonoBehaviour<SoundManager>.Instance.Play("fx_slow_time");

        yield return new WaitForRealSeconds(isTrain? 0.2f : 2f);

        bgBlack.active = true;

        Time.timeScale = 1;



        if(isWin) {
            GameObject title = isTrain? titleTrain.gameObject : titleWin;
            title.active = true;

            // AddMissingComponent reuses an existing tween, and ResetToBeginning restarts it from
            // the new from and to values.
            TweenAnchor tween                   = NGUITools.AddMissingComponent<TweenAnchor>(title);
            tween.from                          = isTrain? anchorTitleTrain.relativeOffset : anchorTitleWin.relativeOffset;
            tween.to                            = isTrain? trainAnchorPos : titleWinAnchorPos;

            tween.duration                      = .4f;
            tween.tweenFactor                   = 0.0f;
            tween.enabled                       = true;
            tween.animationCurve                = PrefabSingleton<GlobalConfig>.Instance.winTitleTween;
            tween.ResetToBeginning();

            // When the title tween finishes, particle i turns on after 0.2 × i seconds (p0 at
            // once, p1 after 0.2 s). idx copies i so each delayed callback keeps its own index.
            // The reveal coroutine then starts with a 0.5 s delay.
            EventDelegate.Add(tween.onFinished, () => {
                if(gpParticle != null)
            	    gpParticle.gameObject.active = true;

                for (int i = 0; i < pNum; i++)
                {
                    int idx = i;

                    	SingletonScript<Handler>.Instance.ExecDelay(0.2f * i, () => {
	                        winParticle[idx].SetActiveRecursively(true);
	                    });
                }

                SingletonScript<Handler>.Instance.StartCoroutineWrapper(
                    AnimateShowTargetRewardBtn(isTrain, 0.5f, isWin, starNum)
                );
            });
            tween.Play();

            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_new_round);
            SingletonMonoBehaviour<SoundManager>.Instance.Play(isTrain ? "vx_training_complete" : SoundURI.vx_female_win);
        } else {
            titleLose.active = true;

            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_female_lose);

            SingletonScript<Handler>.Instance.StartCoroutineWrapper(
                    AnimateShowTargetRewardBtn(isTrain, 0.5f, isWin, starNum)
                );
        }
    }

    /// <summary>
    /// Safe to call when ParticleCamera was not found, because winParticle is then null.
    /// </summary>
    public void CloseWinParticle() {
        if(winParticle == null)
            return;

        for (int i = 0; i < winParticle.Length;i++)
        {
            winParticle[i].SetActiveRecursively(false);
        }
    }
   

    /// <summary>
    /// The reveal runs in a fixed order: stars, then the lose reason or score, best score, mission
    /// ticks, reward, bonus banner and buttons, then the rate and ad requests. Each step uses
    /// real-time waits.
    /// </summary>
    IEnumerator AnimateShowTargetRewardBtn(bool isTrain, float delay, bool isWin, int numStar) {   
        yield return new WaitForRealSeconds(delay);


        if(isShowFeatureView) {
            DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_TOP);
        }

        // The daily-event level lights all three stars whenever it is won.
        if(level.LevelID == Level.DailyEventLevelID) {
            numStar = 3;
        }

        if(isWin && !isTrain) {
            for (int i = 0; i < stars.Length; i++) {
                stars[i].gameObject.active  = true;
                stars[i].color              = Color.white;
            }    
            
            // Each star waits 0.4 s; only earned stars pop and play a sound, and the others stay
            // white.
            for (int i = 0; i < stars.Length; i++) {
                yield return new WaitForRealSeconds(.4f);
                if(i < numStar) {
                    TweenScale(stars[i].gameObject);
                    SingletonMonoBehaviour<SoundManager>.Instance.Play("fx_ui_star");
                }
                stars[i].color          = (i < numStar)? Color.yellow : Color.white;
            }

            yield return new WaitForRealSeconds(.1f);
        }

        if(!isWin || isTrain) {
            lbLoseReason.gameObject.active = true;
            yield return new WaitForRealSeconds(.3f);
        }

        if(isTrain) {
            lbBestScore.gameObject.active =true;
            yield return new WaitForRealSeconds(.3f);
        }

        if(level.LevelID != Level.DailyEventLevelID) {
            for(var i=0; i<missionTargets.Length; i++) {
                missionTargets[i].ShowAllExceptTick();
            }

            int tickSoundIdx = 1;

            // Ticks appear 0.35 s apart. The sound index counts only fulfilled targets, so
            // fulfilled, failed, fulfilled plays TickSound(1) and then TickSound(2).
            for(var i=0; i<3; i++) {
                yield return new WaitForRealSeconds(.35f);
                missionTargets[i].ShowTick();

                TweenScale(missionTargets[i].tick.gameObject);

                if(missionTargets[i].isFullFill) {
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.TickSound(tickSoundIdx++));
                }
            }

            yield return new WaitForRealSeconds(.2f);
        } 

        if (level.LevelID == Level.DailyEventLevelID) {
            if(isWin) {
                gpDailyEventRewards.active  = true;                
                UILabel lbNum               = gpDailyEventRewards.transform.FindComponent<UILabel>("lb_reward_num");
                lbNum.gameObject.active     = true;
                lbNum.text                  = string.Format("x{0}", BFDailyEvent.CurrentRewardNum);


                // Gold is the default icon when the reward type is neither cash nor energy.
                string name = "spinreward_reward_gold";

                if(BFDailyEvent.CurrentRewardType == (int)EventRewardType.CASH) {
                    name = "spinreward_reward_bucks";
                } else if (BFDailyEvent.CurrentRewardType == (int)EventRewardType.ENERGY) {
                    name = "spinreward_reward_energy";
                }


                gpDailyEventRewards.transform.Find(name).gameObject.active = true;

                SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_gold);
            }
        } else {
            lbReward.gameObject.active = lbTotalReward.gameObject.active = true;
            
            // Training shows the HP and energy rewards instead of the bucks icon.
            if (isTrain)
            {
                lbMaxHP.gameObject.active = true;
                iconHPInc.gameObject.active = true;
                iconEnergy.active = iconEnergyReward.active = lbEnergyNum.gameObject.active = true;
            }
            iconBuckReward.gameObject.active = !isTrain;

            yield return new WaitForRealSeconds(.2f);
        }


        if(extraReward.isShow) {
            yield return new WaitForRealSeconds(.3f);
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_gold);
            extraReward.SetVisible(true);
            yield return new WaitForRealSeconds(.8f);
        }

        // The buttons appear only at the end of the reveal, after the stars, ticks, rewards and
        // any banner.
        gpContinue.SetActiveRecursively(true);

        if(!isWin) {
            gpRestart.SetActiveRecursively(true);
            easyMode.SetVisible(true);
        }

        if(isGoRate){
            SingletonScript<Handler>.Instance.StartCoroutineWrapper(Rate());
        }

        isShowCrossAd = false;
        // An ad is shown here only when the next ad is not the kind ShowAdmobFB handles.
        // isShowCrossAd then stops a button press from showing a second one.
        if(isShowAd && !DoodlePlatform.IsNextAdmobFB() ) {
            isShowCrossAd = true;
            DoodlePlatform.ShowAds(false);
        }
    }

    /// <summary>
    /// Called from every button handler; it shows an ad only if one is due and the reveal did not
    /// already show one.
    /// </summary>
    void ShowAdmobFB() {
        if(DoodlePlatform.IsNextAdmobFB() && !isShowCrossAd) {
            DoodlePlatform.ShowAds(false);
        }
    }

    /// <summary>
    /// Pops the object from half size to full size in 0.2 s. An existing TweenScale is reused, and
    /// the duration is set before Play starts it.
    /// </summary>
    void TweenScale(GameObject obj) {
        TweenScale  tweenScale  = NGUITools.AddMissingComponent<TweenScale>(obj.gameObject);
        tweenScale.tweenFactor  = 0;
        tweenScale.enabled      = true;
        tweenScale.style        = UITweener.Style.Once;

        tweenScale.from         = Vector3.one * 0.5f;
        tweenScale.to           = Vector3.one;
        tweenScale.animationCurve = PrefabSingleton<GlobalConfig>.Instance.windownOpenAnimationCurve;
        tweenScale.ResetToBeginning();
        tweenScale.duration     = 0.2f;
        tweenScale.Play();
    }

    /// <summary>
    /// Waits one frame, then asks for the rate UI every 0.1 s of scaled time until it becomes the
    /// current state.
    /// </summary>
    IEnumerator Rate() {
        yield return null;

        while(SingletonScript<PlayingUIManager>.Instance.CurrentStateKey != PlayingUIManager.UI_RATE) {
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_RATE);

            yield return new WaitForSeconds(.1f);
        }
    }


}
