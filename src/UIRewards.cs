/*
 * Runs an eight-slot reward wheel and the dialog that pays out its result. UISpinState.Reset hooks
 * controller callbacks and fills the slots through BtnSpinManager. A free or gold spin, started by
 * button or by dragging, picks a slot by weighted random and rotates the wheel to it. When the
 * rotation ends, the chosen SpinReward is passed to the UI_SPIN_REWARD dialog (UISpinRewardState),
 * which receives it in Reset, shows it, and applies it to the model once in Claim. The star count
 * (model.SpinStarNum) links the two: a jackpot shown in the dialog raises it, and the wheel uses
 * it to choose which jackpot tier sits in slot 1.
 */
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity.GameObjects;
using Database;
using Database.PMConfig;

/// <summary>
/// Dialog that shows one spin result and applies it when closed or claimed; Reset must run before
/// Claim because it supplies spinReward.
/// </summary>
public class UISpinRewardState: AbsDialogState{

	private UISpinState.SpinReward spinReward;
	/// <summary>
	/// Guards Claim so the reward is granted at most once per Reset, even though both buttons call
	/// Claim.
	/// </summary>
	private bool isClaimed = false;

	private UILabel lbNum;
	private UISprite iconWeapon;
	private GameObject healthKit;
	private GameObject grenade;
	private GameObject energy;
	private GameObject buck;
	private GameObject gold;

	public UISpinRewardState(string key, bool hasTopBar): base(key, hasTopBar){
		UIButton btnClose = InitButton("spinreward_closepanel/spinreward_closebutton", Claim, GameObjectHelper.BtnType.Back);
        // Copies the default tint into the pressed, hover and disabled colours, so the close
        // button looks the same in every state.
        btnClose.disabledColor = btnClose.pressed = btnClose.hover = btnClose.defaultColor;
		InitButton("spinreward_claim/spinreward_buy_back", Claim, GameObjectHelper.BtnType.Normal);	

		lbNum = transform.FindComponent<UILabel>("spinreward_booster_amount");
		iconWeapon = transform.FindComponent<UISprite>("spinreward_reward_gun_pic");
		energy = transform.FindChild("spinreward_reward_energy").gameObject;
		grenade = transform.FindChild("spinreward_reward_grenade").gameObject;
		buck = transform.FindChild("spinreward_reward_bucks").gameObject;
		healthKit = transform.FindChild("spinreward_reward_health_kit").gameObject;
		gold = transform.FindChild("spinreward_reward_gold").gameObject;
	}

	private void SetReward(){
		// The weapon branch below hides this label, and HideAllReward does not show it again.
		lbNum.text = "x" + spinReward.RewardNum;
		HideAllReward();
		switch(spinReward.bean.Type){
		// The star count rises here, when the jackpot is displayed, not in Claim.
		case "0_Jackpot":
			buck.active = true;
			model.SpinStarNum++;
			break;
		case "1_Currency":
			if(spinReward.bean.ItemID == "Cash"){
				buck.active = true;
			}else{
				gold.active = true;
			}
			break;
		case "2_Energy":
			energy.active = true;
			break;
		case "3_InGameBooster":
			if(spinReward.bean.ItemID == "Booster_Grenade"){
				grenade.active = true;
			}else{
				healthKit.active = true;
			}
			break;
		case "4_Weapon":
			iconWeapon.spriteName = spinReward.WeaponId;
			iconWeapon.gameObject.active = true;
			lbNum.gameObject.active = false;
			break;
		}
	}
	private void HideAllReward(){
		gold.active = false;
		healthKit.active = false;
		buck.active = false;
		grenade.active = false;
		energy.active = false;
		iconWeapon.gameObject.active = false;
	}

	/// <summary>
	/// Grants the reward by bean type; the amount comes from the SpinReward picked on the wheel.
	/// Whether or not the reward was already claimed, it always leaves the dialog via
	/// MainUIManager.Last.
	/// </summary>
	private void Claim(){
		if(!isClaimed){
			switch(spinReward.bean.Type){
			case "0_Jackpot":
				controller.ChangeCash(spinReward.RewardNum, string.Empty);
				SoundManager.Instance.Play(SoundURI.fx_get_buck);
				break;
			case "1_Currency":
				if(spinReward.bean.ItemID == "Cash"){
					controller.ChangeCash(spinReward.RewardNum, string.Empty);
					SoundManager.Instance.Play(SoundURI.fx_get_buck);
				}else{
					// Any currency ItemID other than "Cash" is paid as gold.
					controller.ChangeGold(spinReward.RewardNum, null, string.Empty);
					SoundManager.Instance.Play(SoundURI.fx_get_gold);
				}
				break;
			case "2_Energy":
				model.Energy += spinReward.RewardNum;
				// The model is updated first; the energy effect is optional and is skipped when no
				// UIEffectManager exists.
				if(UIEffectManager.Instance != null){
					UIEffectManager.Instance.ChangeEnergy(spinReward.RewardNum);
				}
				SoundManager.Instance.Play("fx_energy_refill");
				break;
			case "3_InGameBooster":
				if(spinReward.bean.ItemID == "Booster_Grenade"){
					model.Props.NumGrenade += spinReward.RewardNum;
				}else{
					model.Props.NumMedKit += spinReward.RewardNum;
				}
				SoundManager.Instance.Play(SoundURI.fx_add_item);
				break;
			case "4_Weapon":
				BFWeapon.Buy(spinReward.WeaponId);
				SoundManager.Instance.Play(SoundURI.fx_add_item);
				break;
			}
			isClaimed = true;
		}
        WinTopBar.isNextTimeRefresh = false;
		MainUIManager.Instance.Last(null);
	}
	public override void Prepare (){
		gameObject.SetActiveRecursively(false);
	}
	public override void Reset (IUIState state, params object[] messages){
		isClaimed = false;
		// The wheel opens this dialog with the SpinReward as its only message argument.
		spinReward = messages[0] as UISpinState.SpinReward;
		SetReward();
	}
}

public class UISpinState : AbsPanelState {

	private BtnSpinManager spinManger;
	private UILabel lbCurrentStarNum;
	private UILabel[]lbStarRewards;
	private Transform[] currentStars;

	public UISpinState(string key, bool hasTopBar): base(key, hasTopBar){
		spinManger = new BtnSpinManager(this.transform);

		// Three jackpot tiers, one per star, matching the Spin_1_1 to Spin_1_3 beans read in
		// UpdateStarRewards.
		lbStarRewards = new UILabel[3];
		for(int i = 0; i < 3; i++){
			lbStarRewards[i] =transform.FindComponent<UILabel>("spin_jackpot/spin_star" + (i + 1) + "/spin_bucks_num_jackpot");
		}
		currentStars = new Transform[3];
		for(int i=0;i<3;i++){
			currentStars[i] = transform.Find("spin_jackpot/spin_jackpot/spin_star" + (i + 1));
		}
		lbCurrentStarNum = transform.FindComponent<UILabel>("spin_jackpot/spin_jackpot/spin_bucks_num_jackpot");
	}

	public override void Prepare (){
		gameObject.SetActiveRecursively(false);
	}

    /// <summary>
    /// Fills stars below num and empties the rest: num 2 fills stars 0 and 1; any num of 3 or more
    /// fills all three.
    /// </summary>
    private void SetCurrenStar(int num){
        for(int i=0;i<3;i++){
            Transform emptyStar = currentStars[i].Find("spin_star_empty");
            Transform filledStar = currentStars[i].Find("spin_star_filled");
            filledStar.gameObject.active = (i < num);
            emptyStar.gameObject.active = !(i < num);
        }
    }

	/// <summary>
	/// Clears the controller callbacks so they no longer reach this panel's labels after it closes,
	/// and stops the spin loop sound.
	/// </summary>
	protected override void OnClose (){
		base.OnClose();
		controller.freeSpinUpdate = null;
		controller.spinStarNumUpdate = null;
		SoundManager.Instance.StopLoop();
	}

    /// <summary>
    /// The first Reset fills all eight slots; later resets refresh only the jackpot and weapon
    /// slots, so the random amounts in the fixed slots stay the same.
    /// </summary>
    bool isFirst = true;
	public override void Reset (IUIState state, params object[] messages){
		spinManger.Update();
		controller.freeSpinUpdate = spinManger.Update;
		// Applies a star count change at once unless the wheel is turning, so slot 1 is not
		// swapped during a spin.
		controller.spinStarNumUpdate = () => {
			if(!spinManger.spinRotation.Spinning){
				spinManger.RefreshSpinRewards(true);
				UpdateStarRewards();
				SetCurrenStar(model.SpinStarNum);
			}
		};
		if(isFirst){
			spinManger.RefreshSpinRewards(false);
			isFirst = false;
		}else{
			spinManger.RefreshSpinRewards(true);
		}
		UpdateStarRewards();
        SetCurrenStar(model.SpinStarNum);
    }

	/// <summary>
	/// Shows each tier's MinAmount scaled by the level's CashRewardRatio and truncated: min 100
	/// with ratio 1.5 shows 150. The current-tier label shows the unscaled min of the tier at the
	/// clamped star index.
	/// </summary>
	private void UpdateStarRewards(){
		int num = model.SpinStarNum;
		num = Mathf.Min(2, num);
		for(int i=0;i<3;i++){
			
            SpinBean star = PMConfigReader.Instance.spin.GetBean("Spin_1_" + (i + 1));
			LevelBean levelBean = PMConfigReader.Instance.level.GetBean(BFModel.UnlockLevelNum);
			int min = star.MinAmount;
			
			lbStarRewards[i].text = ((int)(min * levelBean.CashRewardRatio)).ToString();
			if(i == num){
				lbCurrentStarNum.text = min.ToString();
			}
		}
	}

	/// <summary>
	/// Owns the wheel: the slot contents, the free and gold spin buttons, drag input, reward
	/// selection and the rotation callback.
	/// </summary>
	class BtnSpinManager{
		Transform root;
		Transform gpFreeSpin;
		Transform gpGoldSpin;
		UILabel lbFreeSpinRemainTime;
		Transform spinPanel;
		public SpinRotation spinRotation;
		SpinReward[] spinRewards;
		Vector2 dragOffset;
		int rewardIdx;
		UILabel lbGoldCost;
		UILabel lbFreeSpinNum;
		Transform redPoint;

		public BtnSpinManager(Transform root){
			this.root = root;
			redPoint = root.Find("spin_jackpot/free_spin_button/spin_new");
			lbFreeSpinNum = redPoint.FindComponent<UILabel>("lb_num");

			gpFreeSpin = root.Find("spin_jackpot/free_spin_button");
            TweenHelper.AddScaleTween(gpFreeSpin.gameObject, 1, 1.05f, 1);
			gpGoldSpin = root.Find("spin_jackpot/spin_bucksgems_buy");
			lbGoldCost = root.FindComponent<UILabel>("spin_jackpot/spin_bucksgems_buy/spin_bucks_num");

			lbFreeSpinRemainTime = root.FindComponent<UILabel>("spin_jackpot/spin_jackpot_back_s/free_spin_time");
			
			GameObjectHelper.AddButtonScriptInChild(gpFreeSpin, "free_spin_back", BtnFreeSpin);
			GameObjectHelper.AddButtonScriptInChild(gpGoldSpin, "spin_buy_back", BtnGoldSpin);

			spinPanel = root.Find("Panel");
			spinRotation = spinPanel.gameObject.AddMissingComponent<SpinRotation>();

			// Slot i here is child spin_reward_{i+1}; these indices are what GetRandomReward
			// returns and what SpinRotation.Rotate receives.
			spinRewards = new SpinReward[8];
			for(int i = 1; i <= spinRewards.Length; i++){
				spinRewards[i - 1] = new SpinReward(spinPanel.Find("spin_reward/spin_reward_" + i));
			}
			Transform gp = root.Find("drag_spin");
			UIEventListener listener = UIEventListener.Get(gp.gameObject);
			listener.onDrag = DragSpinPanel;
			listener.onDragStart = spinRotation.DragStart;
			listener.onDragOut = spinRotation.DragOut;
			listener.onPress = OnSpinPanelPress;
		}

		public void RefreshSpinRewards(bool onlyWeapon){
			// Resets the wheel angle to zero so the slot indices line up with the rotation again.
			spinPanel.transform.eulerAngles = Vector3.zero;
			PMSpin spin = PMConfigReader.Instance.spin;
			if (!onlyWeapon) {
				spinRewards[0].SetReward (spin.GetBean ("Spin_5"));
				spinRewards[2].SetReward (spin.GetBean ("Spin_4"));
				spinRewards[3].SetReward (spin.GetBean ("Spin_7"));
				spinRewards[4].SetReward (spin.GetBean ("Spin_3"));
				spinRewards[6].SetReward (spin.GetBean ("Spin_2"));
				spinRewards[7].SetReward (spin.GetBean ("Spin_6"));
			}
			int num = BFController.Instance.model.SpinStarNum;
			num = Mathf.Min(2, num);
			// Slot 1 holds the jackpot tier for the current star count, clamped to Spin_1_3.
			spinRewards[1].SetReward(spin.GetBean("Spin_1_" + (num+1)));

			SpinBean bean = spin.GetBean("Spin_8_1");
			// ItemID and Probability are parallel comma lists; weights needs an entry for each
			// weapon up to the first unowned one.
			string[] items = bean.ItemID.Split(',');
            string[] weights = bean.Probability.Split(',');
			bool hasUnownedWeapon = false;
			for(int i = 0; i < items.Length; i++){
				string wpId = items[i].Trim();
				if(!BFController.Instance.model.Weapon.IsBought(wpId)){
					hasUnownedWeapon = true;
					// Only the first unowned weapon in list order is offered, with its own weight.
					spinRewards[5].SetWeapon(wpId, bean, int.Parse(weights[i]));
					break;
				}
			}
			if(!hasUnownedWeapon){
				// Once every listed weapon is owned, slot 5 shows gold instead.
				spinRewards[5].SetGold(spin.GetBean("Spin_8_2"));
			}
		}
		void OnSpinPanelPress(GameObject go, bool state){
			dragOffset = Vector2.zero;
		}
		
		void DragSpinPanel(GameObject go, Vector2 delta){
			// Only drag steps that go right and down add to the offset; other directions are
			// ignored.
			if(delta.x >= 0 && delta.y <= 0){
				dragOffset += delta;
				// A total drag longer than 120 while the wheel is idle starts a real spin; shorter
				// drags only turn the wheel by hand.
				if(!spinRotation.Spinning && dragOffset.magnitude > 120){
					DragSpin();
				}else{
					spinRotation.Drag(delta);
				}
			}
		}
		void DragSpin(){
			if(IsFreeSpin()){
				BtnFreeSpin();
			}else{
				BtnGoldSpin();
			}
		}
		
		void BtnFreeSpin(){
			// ChangeRemainNum must succeed (a free spin was left) before anything is logged,
			// counted or spun.
			if(!spinRotation.Spinning && BFController.Instance.model.FreeSpinManager.ChangeRemainNum(-1)){
				jalriNor.Cs.Singleton<FlurryLogger>.Instance.Spin("free");
				// Counted before Spin so GetRandomReward sees 1 on the first free spin; gold spins
				// raise this count in SpinWithGold.
				BFOneShot.SpinTotNum++;
				Spin();
			}
		}
		
		void BtnGoldSpin(){
			// SpinWithGold both checks and charges the gold cost; the spin only starts if it
			// returns true.
			if(!spinRotation.Spinning && BFController.Instance.SpinWithGold()){
				jalriNor.Cs.Singleton<FlurryLogger>.Instance.Spin("Pay" + BFController.Instance.model.SpinWithGoldNum);
				Spin();
			}
		}
		
		void Spin(){
			SoundManager.Instance.PlayLoop(SoundURI.fx_spin);
			rewardIdx = GetRandomReward();
			// The top bar stays blocked until OnSpinFinished re-enables it.
			WinTopBar.Instance.canPress = false;
			spinRotation.Rotate(rewardIdx, OnSpinFinished);
		}
		
		/// <summary>
		/// The first and second spins overall always land on slots 4 and 6. After that the pick is
		/// weighted: with weights 10, 20 and 30 (total 60), rnd 25 passes the running sums 10 and
		/// then 30, so slot 1 is chosen.
		/// </summary>
		int GetRandomReward(){
			if(BFOneShot.SpinTotNum == 1){
                return 4;
            }else if(BFOneShot.SpinTotNum == 2){
                return 6;
            }
			int probTotal = 0;
			for(int i = 0; i < spinRewards.Length; i++){
				probTotal += spinRewards[i].probability;
			}
			int rnd = Random.Range(0, probTotal);
			int probSum = 0;
			for(int i = 0; i < spinRewards.Length; i++){
				probSum += spinRewards[i].probability;
				if(rnd < probSum){
					return i;
				}
			}
			// Reached only if no running sum exceeded rnd; it picks a slot uniformly.
			return Random.Range(0, spinRewards.Length);
		}
		
		void OnSpinFinished(){
			SoundManager.Instance.StopLoop();
			if(spinRewards[rewardIdx].bean.Type == "0_Jackpot"){
				SoundManager.Instance.Play(SoundURI.fx_spin_jackpot);
			}else{
				SoundManager.Instance.Play(SoundURI.fx_spin_reward);
			}
			WinTopBar.Instance.canPress = true;
			// Hands the SpinReward instance itself to the dialog, which reads it as messages[0].
			MainUIManager.Instance.Next(MainUIManager.UI_SPIN_REWARD, spinRewards[rewardIdx]);
		}
		
		/// <summary>
		/// Called on Reset and by the controller's freeSpinUpdate; it does nothing while the panel
		/// is hidden.
		/// </summary>
		public void Update(){
			if(!root.gameObject.active){
				return;
			}
			if(IsFreeSpin()){
				SetFreeSpin();
			}else{
				SetGoldSpin();
			}
		}
		bool IsFreeSpin(){
			return BFController.Instance.model.FreeSpinManager.RemainNum > 0;
		}
		void SetFreeSpin(){
			lbFreeSpinRemainTime.parent.gameObject.SetActiveRecursively(false);
			gpFreeSpin.gameObject.SetActiveRecursively(true);
			gpGoldSpin.gameObject.SetActiveRecursively(false);
			redPoint.gameObject.SetActiveRecursively(true);
			lbFreeSpinNum.text = BFController.Instance.model.FreeSpinManager.RemainNum.ToString();
		}
		void SetGoldSpin(){
			redPoint.gameObject.SetActiveRecursively(false);
			gpFreeSpin.gameObject.SetActiveRecursively(false);
			gpGoldSpin.gameObject.SetActiveRecursively(true);
			gpGoldSpin.Find("spin_bucks_icon").gameObject.active = false;
			lbGoldCost.text = BFController.Instance.model.GetCostSpinWithGold().ToString();
			// For example, 3725 seconds formats as 01 h 02 m 05 s.
			int secondRemain = BFController.Instance.model.FreeSpinManager.RemainRecoveryTimeSec();
			lbFreeSpinRemainTime.parent.gameObject.SetActiveRecursively(true);
			// Without synced server time the countdown is replaced by an offline notice.
			if(DoodlePlatform.IsSynServerTime()){
				lbFreeSpinRemainTime.text = string.Format("FREE SPIN: {0:D2} h {1:D2} m {2:D2} s", secondRemain / 60 / 60, secondRemain / 60 % 60, secondRemain % 60).ToUpper();
            }else{
                lbFreeSpinRemainTime.text = "Unable to refresh free states offline";
            }
		}
	}
	
	/// <summary>
	/// One wheel slot: the config bean, its selection weight, the rolled amount and, for weapon
	/// slots, the weapon id.
	/// </summary>
	public class SpinReward{
		Transform gp;
		UISprite icon;
		UILabel lbNum;
		int rewardNum;
		public SpinBean bean;
		public int probability;
		string weaponID;
		
		public SpinReward(Transform gp){
			this.gp = gp;
			icon = gp.FindComponent<UISprite>("spin_reward_gold");
			lbNum = gp.FindComponent<UILabel>("spin_reward_num");
		}
		
		public string WeaponId{
			get{
				return weaponID;
			}
		}
		public int RewardNum{
			get{
				return rewardNum;
			}
		}
		
		public void SetReward(SpinBean bean){
			this.bean = bean;
			// The weight is parsed as a float and truncated, so "12.7" becomes 12; SetGold uses
			// int.Parse instead and needs whole-number text.
			probability = (int)(float.Parse(bean.Probability));
			SetCommonReward(bean);
		}
		
		private void SetCommonReward(SpinBean bean){
			// Unity's integer Random.Range excludes the maximum, so the amount lies between
			// MinAmount and MaxAmount minus one.
			rewardNum = Random.Range(bean.MinAmount, bean.MaxAmount);
			// Inflating beans scale the amount by the unlocked level's CashRewardRatio, truncated
			// to an int.
			if(bean.IsInflation == 1){
				PMConfigReader reader = PMConfigReader.Instance;
				LevelBean levelBean = reader.level.GetBean(BFModel.UnlockLevelNum);
				if(levelBean == null){
					jalriNor.Devs.Logger.D("null level order: " + BFModel.UnlockLevelNum);
				}
				rewardNum = (int)(rewardNum * levelBean.CashRewardRatio);
			}
			string pre = string.Empty;
			if(bean.Type == "2_Energy"){
				pre = "+";
			}else if(bean.Type == "3_InGameBooster"){
				pre = "x";
			}
			lbNum.text = pre + rewardNum;
			// Jackpot slots never show their amount on the wheel.
			if(bean.Type == "0_Jackpot"){
				lbNum.gameObject.active = false;
			}else{
				lbNum.gameObject.active = true;
			}
		}
		
		/// <summary>
		/// Weapon slots show only the weapon sprite named by the id and keep the given weight.
		/// </summary>
		public void SetWeapon(string weaponID, SpinBean bean, int probability){
			this.bean = bean;
			this.probability = probability;
			this.weaponID = weaponID;
			icon.gameObject.active = false;
			lbNum.gameObject.active = false;
			UISprite weaponIcon = gp.FindComponent<UISprite>("spin_reward_weapon");
			weaponIcon.spriteName = weaponID;
			weaponIcon.gameObject.active = true;
		}
		
		/// <summary>
		/// Undoes SetWeapon's visibility, then rolls an amount like the other slots.
		/// </summary>
		public void SetGold(SpinBean bean){
			this.bean = bean;
			probability = int.Parse(bean.Probability);
			icon.gameObject.active = true;
			lbNum.gameObject.active = true;
			
			UISprite weaponIcon = gp.FindComponent<UISprite>("spin_reward_weapon");
			weaponIcon.gameObject.active = false;
			
			SetCommonReward(bean);
		}
	}
}
