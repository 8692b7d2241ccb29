/*
 * Runs the seven-day daily login reward dialog. The constructor builds one gift object per day
 * slot, reading each day's reward bean from config by day number: days 1 to 6 share one layout and
 * day 7 has its own. Each gift looks up its child objects, wires its claim button and makes the
 * claimable item blink. On every Reset, each gift is refreshed from the model's login streak.
 * Claiming a gift marks that day in the model, grants both rewards and switches the slot to its
 * claimed look.
 */
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;

public class UIDailyGiftState : AbsDialogState {
	abstract class IGift {

		protected DailyBonusBean bean;
		protected GameObject tick ;
		protected GameObject waitClaim ;
		protected GameObject claimed ;
		protected GameObject bg;
		protected abstract void Init(Transform gp);

		public IGift(Transform gp, DailyBonusBean bean) {
			this.bean = bean;
			// The bean must be set before Init because both Init overrides read its reward counts
			// into labels. Init must also run before the two steps below, since they use the
			// waitClaim object that Init assigns.
			Init(gp);
			GameObjectHelper.AddButtonScript(waitClaim, new EventDelegate.Callback(BtnClaim), GameObjectHelper.BtnType.Normal);

			
			// A ping-pong fade from 1 to 0 over 0.3 seconds keeps the claimable item blinking
			// while it is shown.
			TweenAlpha tw = NGUITools.AddMissingComponent<TweenAlpha>(waitClaim);
			tw.style = UITweener.Style.PingPong;
			tw.from = 1;
			tw.to = 0;
			tw.duration = 0.3f;
			tw.Play();
		}
		/// <summary>
		/// Hides every state object; used for days past the current login streak.
		/// </summary>
		void Disable() {
			tick.active = false;
			claimed.active = false;
			waitClaim.active = false;
		}
		/// <summary>
		/// Shows exactly one of waitClaim and claimed, and the tick follows claimed.
		/// </summary>
		void SetIsClaimed(bool isClaimed) {
			waitClaim.active = !isClaimed;
			claimed.active = isClaimed;
			tick.active = isClaimed;
		}
		/// <summary>
		/// Only reachable through the waitClaim button, which SetIsClaimed hides once the day is
		/// claimed. The claim is recorded in the model before the rewards are granted.
		/// </summary>
		protected void BtnClaim() {
			BFController controller = SingletonScript<BFController>.Instance;
			controller.model.DailyBonus.SetIsClaimed(bean.Day, true);
			AddReward(bean.Reward1, bean.nReward1);
			AddReward(bean.Reward2, bean.nReward2);
			SetIsClaimed(true);
		}
		void AddReward(string type, int num) {
			BFController controller = SingletonScript<BFController>.Instance;
			BFModel model = controller.model;

			// Reward types are matched exactly. Any other string, including null, grants nothing
			// and plays no sound.
			switch(type) {
				case "Cash":
					controller.ChangeCash(num, string.Empty );
					SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_buck);
				break;
				case "Gold":
					controller.ChangeGold(num, null, string.Empty) ;
					SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_gold);
				break;
				case "Booster_HealthKit":
					model.Props.ChangeMedKit(num);
					SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_add_item);
				break;
				case "Booster_Grenade":
					model.Props.ChangeGrenade(num);
					SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_add_item);
				break;
			}
			
		}
		/// <summary>
		/// Example: with NumConsecutiveLoginDay = 3, days 1 to 3 show claimed or claimable
		/// according to IsClaimed, and days 4 to 7 are hidden.
		/// </summary>
		public void Update() {
			BFDailyBonus bonus = SingletonScript<BFController>.Instance.model.DailyBonus;
			if(bean.Day <= bonus.NumConsecutiveLoginDay) {
				SetIsClaimed(bonus.IsClaimed(bean.Day));
			} else {
				Disable();
			}
		}

	}

	class Day1to6Gift : IGift {
		public Day1to6Gift(Transform gp, DailyBonusBean bean) : base(gp, bean){}

		protected override void Init(Transform gp) {
			UILabel labNum = gp.FindComponent<UILabel>("dailygift_num_reward");
			tick = gp.Find("dailygift_collected").gameObject;
			waitClaim = gp.FindChild("dailygift_daily_item_active").gameObject;
			claimed = gp.FindChild("dailygift_daily_item_claimed").gameObject;
			bg = gp.Find("dailygift_daily_item_back").gameObject;
			labNum.text = bean.nReward1.ToString();
		}
	}

	class Day7Gift : IGift {
		public Day7Gift(Transform gp, DailyBonusBean bean) : base(gp, bean){}

		protected override void Init(Transform gp) {
			tick = gp.Find("dailygift_collected").gameObject;
			waitClaim = gp.FindChild("dailygift_daily_item_active2").gameObject;
			claimed = gp.FindChild("dailygift_daily_item_claimed2").gameObject;
			// The day 7 slot shows both reward counts; the "number2" label takes the first reward.
			UILabel gift1 = gp.FindComponent<UILabel>("dailygift_number2");
			UILabel gift2 = gp.FindComponent<UILabel>("dailygift_number");
			gift1.text = bean.nReward1.ToString();
			gift2.text = bean.nReward2.ToString();

		}
	}

	/// <summary>
	/// Index i holds the gift for day i + 1.
	/// </summary>
	private IGift[] gifts;
	public UIDailyGiftState(string key, bool hasTopBar) : base(key, hasTopBar) {
		gifts = new IGift[7];
		for(int i=0; i<7; i++) {
			// Indexes 0 to 5 use the day 1 to 6 layout and index 6 uses the day 7 layout. Child
			// names run from "dailygift_day1" to "dailygift_day7".
			if(i<6) {
				gifts [i] = new Day1to6Gift(transform.Find("dailygift_day" + (i + 1)), SingletonScript<PMConfigReader>.Instance.dailyBonus.GetBean(i + 1));
			} else {
				gifts [i] = new Day7Gift(transform.Find("dailygift_day" + (i + 1)), SingletonScript<PMConfigReader>.Instance.dailyBonus.GetBean(i + 1));
			}
		}

		UIButton btnClose = InitButton("dailygift_closepanel/dailygift_closebutton", new EventDelegate.Callback(BtnClose), GameObjectHelper.BtnType.Back);
		// Sets the disabled, pressed and hover colors to the default color so the close button
		// never changes tint.
		btnClose.disabledColor = btnClose.pressed = btnClose.hover = btnClose.defaultColor;
	}
	void BtnClose() {
		SingletonScript<MainUIManager>.Instance.Last();
	}

	public override void Prepare() {
	 	gameObject.SetActiveRecursively(false);
	}

	public override void Reset( IUIState state, params object[] messages) {
		// The first message is cast to bool, so a non-bool first message throws
		// InvalidCastException. When it is true, ads are shown and the main-page ad timer is
		// flushed.
		if(messages.Length > 0 && ((bool)messages[0])){
			DoodlePlatform.ShowAds(true);
			DoodlePlatform.FlushMainPageAdTime();
		}
		for(int i=0; i<gifts.Length; i++) {
			gifts[i].Update();
		}
		DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_TOP);
	}

}
