/*
 * Runs the daily event dialog. It shows one of two views: today's reward with a go button, or,
 * once today's event is completed, the next reward with a countdown to UTC midnight. Reset
 * registers Refresh as the BFController dailyEventUpdate callback and OnClose clears it, so the
 * controller drives updates only while the dialog is open. Refresh redraws the reward view only
 * when BFDailyEvent.RefreshEvent returns true, but it updates the countdown on every call. The go
 * button starts a transition to the Loading scene with the daily event level as its parameter.
 */
namespace UI.MyUIState.Main
{
    using UnityEngine;
    using brinenor.scene;
    using jalriNor;
    using jalriNor.Cs;
    using jalriNor.Devs;
    using jalriNor.UI;
    using jalriNor.Unity;
    using jalriNor.Unity.GameObjects;
    using jalriNor.Unity.Scenes;

    public class UIDailyEventState : AbsDialogState
    {
        private GameObject iconCash;
        private GameObject iconEnergy;
        private GameObject iconGold;
        private UILabel lbDesc;
        private UILabel lbNextEvent;
        private UILabel lbRewardNum;
        private UILabel lbTimeLeft;
        private GameObject gpBtnGo;
        /// <summary>
        /// Indexed by the int value of Database.EventRewardType and filled in the constructor, so
        /// every reward type value must fall within 0..2 or the lookups in SetCompleted and
        /// SetUnComplete throw.
        /// </summary>
        private GameObject[] iconReward = new GameObject[3];

        public UIDailyEventState(string key, bool hasTopBar) : base(key, hasTopBar)
        {
            this.lbNextEvent = this.transform.FindComponent<UILabel>("lb_next_event_coming");
            this.lbDesc = this.transform.FindComponent<UILabel>("lb_desc");
            this.gpBtnGo = this.transform.Find("spinreward_go").gameObject;
            this.InitButton("spinreward_closepanel/spinreward_closebutton", () => SingletonScript<MainUIManager>.Instance.Last(), GameObjectHelper.BtnType.Back);
            this.InitButton("spinreward_go/spinreward_buy_back", new EventDelegate.Callback(this.BtnGo), GameObjectHelper.BtnType.Normal);
            this.iconCash = this.transform.Find("spinreward_reward_bucks").gameObject;
            this.iconGold = this.transform.Find("spinreward_reward_gold").gameObject;
            this.iconEnergy = this.transform.Find("spinreward_reward_energy").gameObject;
            this.lbTimeLeft = this.transform.FindComponent<UILabel>("lb_time_left");
            // This mapping lets the int reward types stored by BFDailyEvent pick their icon
            // directly, without a switch.
            this.iconReward[(int)Database.EventRewardType.CASH] = this.iconCash;
            this.iconReward[(int)Database.EventRewardType.GOLD] = this.iconGold;
            this.iconReward[(int)Database.EventRewardType.ENERGY] = this.iconEnergy;
            this.lbRewardNum = this.transform.FindComponent<UILabel>("lb_reward_num");
        }

        private void BtnGo()
        {
            // Pressing go after completion only logs, because the completed view already hides the
            // button group.
            if (Database.BFDailyEvent.IsTodayCompleted())
            {
                jalriNor.Devs.Logger.D("today is completed");
            }
            else
            {
                SingletonMonoBehaviour<TransitionManager>.Instance.Transition(() => {
                    // The scene parameter is set inside the transition callback before EnterScene,
                    // so the Loading scene reads the daily event level when it starts.
                    Singleton<SceneManager>.Instance.SetSceneParam("Loading", new Manager.MySceneParm(Level.DailyEventLevelID, false));
                    Singleton<FlurryLogger>.Instance.PlayDailyEvent();
                    SingletonScript<SceneSwitcher>.Instance.EnterScene("Loading");
                }, true);
            }
        }

        public void Refresh()
        {
            if (Database.BFDailyEvent.RefreshEvent())
            {
                this.RefreshUI();
            }
            this.RefreshTimeLeft();
        }

        public override void Prepare()
        {
            // Deactivates the whole dialog hierarchy so it stays hidden until it is shown.
            base.gameObject.SetActiveRecursively(false);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Clearing the callback stops the controller from calling Refresh on a dialog that is
            // no longer open.
            SingletonScript<BFController>.Instance.dailyEventUpdate = null;
        }

        public override void Reset(IUIState state, params object[] messages)
        {
            SingletonScript<BFController>.Instance.dailyEventUpdate = new EventDelegate.Callback(this.Refresh);
            this.RefreshUI();
            this.RefreshTimeLeft();
        }

        public void RefreshTimeLeft()
        {
            // A day has 86400 seconds, so with 3661 seconds elapsed, 82739 remain, which formats
            // as 22:58:59. Mathf.Max keeps the result from going negative, so the lowest value
            // shown is 00:00:00.
            int secondsLeft = Mathf.Max(0, 86400 - TimeHelper.TimeElapsedSecondsUtcToday);
            this.lbTimeLeft.text = string.Format("{0:D2}:{1:D2}:{2:D2}", secondsLeft / 3600, (secondsLeft / 60) % 60, secondsLeft % 60);
        }

        public void RefreshUI()
        {
            // All three icons are hidden first, so only the icon chosen below stays visible when
            // the reward type changes between refreshes.
            this.iconGold.active = false;
            this.iconEnergy.active = false;
            this.iconCash.active = false;
            if (Database.BFDailyEvent.IsTodayCompleted())
            {
                this.SetCompleted();
            }
            else
            {
                this.SetUnComplete();
            }
        }

        private void SetCompleted()
        {
            // The completed view hides the go button group and shows the countdown together with
            // the next day's reward.
            this.gpBtnGo.SetActiveRecursively(false);
            this.lbNextEvent.gameObject.active = true;
            this.lbTimeLeft.gameObject.active = true;
            this.iconReward[Database.BFDailyEvent.NextRewardType].active = true;
            this.lbRewardNum.text = string.Format("x{0}", Database.BFDailyEvent.NextRewardNum);
        }

        private void SetUnComplete()
        {
            // In the incomplete view the countdown label is hidden, but RefreshTimeLeft still
            // updates its text.
            this.lbNextEvent.gameObject.active = false;
            this.lbTimeLeft.gameObject.active = false;
            this.iconReward[Database.BFDailyEvent.CurrentRewardType].active = true;
            this.lbRewardNum.text = string.Format("x{0}", Database.BFDailyEvent.CurrentRewardNum);
        }
    }
}
