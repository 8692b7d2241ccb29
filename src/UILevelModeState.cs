/*
 * Runs the level-select panel: it lists the ordinary levels eight per page, shows details of the
 * selected level, and starts that level or routes to a warning or upgrade screen. The constructor
 * binds eight Entrance slots and one LevelDetail to child transforms of the panel. SetPage fills
 * the slots from the level list, and SelectEntrance copies the chosen slot's bean into
 * LevelDetail, which works out a power status. Transition reads that status when Start is pressed.
 * Reset restores the page each time the panel opens and may queue a new-weapon or boss-reward
 * popup, which AfterTutorial shows once any tutorial has finished.
 */
using System;

using jalriNor.Cs;
using jalriNor.Devs;
using jalriNor.UI;
using UnityEngine;

using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

public class UILevelModeState : AbsPanelState
{
	/// <summary>
	/// Button paths are relative to the panel's transform and are bound by InitButton in the
	/// constructor.
	/// </summary>
	private const string strUpgrade="levelmode_mission_panel/levelmode_mission_play/levelmode_gun_upgrade/levelmode_green";

	private const string strStart="levelmode_mission_panel/levelmode_mission_play/levelmode_mission_play/levelmode_yellow";

	private const string strPre="levelmode_last/levelmode_last_dark";
	
	private const string strNext="levelmode_next/levelmode_next_dark";

	/// <summary>
	/// Sets both the size of the entrance array and the number of child slots looked up,
	/// levelmode_level_1 to levelmode_level_8.
	/// </summary>
	private const int numItemsOnePage=8;

	/// <summary>
	/// Static, so it is shared by every instance; BtnStart sets it to block repeated taps and only
	/// Reset clears it.
	/// </summary>
	public static bool lockStart=false;

	//本地的关卡
	private Level level;

	//界面中显示的入口
	private Entrance[] entrances;

	//当前所在的页
	private int currentPage;

	//当前选择的入口在屏幕上的偏移量
	private int idxSelectEntrance;

	//当前选择的关卡数据
	private LevelBean selectLevelBean;

	//当前选择关卡详细信息
	private LevelDetail levelDetail;

	//星星
	private UILabel lbStarOwned;

	/// <summary>
	/// Horizontal distance dragged since the last drag start; OnDrag turns one page once it reaches
	/// 200 in either direction.
	/// </summary>
	private float dragDist;
	private bool isDragging;

	/// <summary>
	/// True until the first Reset, which opens the page of the first unpassed level; later Resets
	/// restore the saved page and slot instead.
	/// </summary>
	private bool isFirstIn;
	/// <summary>
	/// Set in Reset after a first win and shown later by AfterTutorial as a new-weapon popup.
	/// </summary>
	private WeaponBean weaponBean;

	private bool isFirstWin;

	/// <summary>
	/// Level named by the Reset messages; ShowBossReward uses it to look up a boss reward.
	/// </summary>
	private LevelBean lastLevelBean;

	/// <summary>
	/// Slot i-1 is bound to child levelmode_level_i. The extra areas drag0 to drag3 get drag
	/// listeners so that swipes over them also turn pages.
	/// </summary>
	public UILevelModeState(string key, bool hasTopBar):base(key, hasTopBar)
	{	
		isFirstIn=true;
	
		lbStarOwned=transform.FindComponent<UILabel>("levelmode_star/levelmode_star_count");

		InitButton(strUpgrade,BtnUpgrade,GameObjectHelper.BtnType.Normal);
		InitButton(strStart,BtnStart,GameObjectHelper.BtnType.None);
		InitButton(strPre,BtnPrePage,GameObjectHelper.BtnType.None);
		InitButton(strNext,BtnNextPage,GameObjectHelper.BtnType.None);

		level=PMConfigReader.Instance.level;

		entrances=new Entrance[numItemsOnePage];

		for(int i=1;i<=numItemsOnePage;i++)
		{
			string strName="levelmode_level_"+i;
			UnityEngine.Transform gp=transform.Find(strName);
			entrances[i-1]=new Entrance(gp,this,i-1);
		}

		levelDetail=new LevelDetail(transform.Find("levelmode_mission_panel"));

		for(int i=0;i<4;i++)
		{
			UnityEngine.Transform t=transform.FindChild("drag"+i);
			AddDragListener(t);
		}
	}

	/// <summary>
	/// Keeps the panel hidden until the UI manager shows it.
	/// </summary>
	public override void Prepare()
	{
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// 大炮升级。
	/// </summary>
	public void BtnUpgrade()
	{
		DoodlePlatform.HideFeatureview();
		MainUIManager.Instance.Next(MainUIManager.UI_WEAPON,true);
	}

	/// <summary>
	/// 引导升级
	/// </summary>
	public void TutorBtnUpgrade()
	{
		DoodlePlatform.HideFeatureview();
		
		// The tutorial path skips the weapon list and opens the upgrade screen for one fixed
		// weapon id.
		WeaponBean weapon=SingletonScript<PMConfigReader>.Instance.weapon.GetWeapon("Weapon_4");
		
		MainUIManager.Instance.Next(MainUIManager.UI_UPGRADE,weapon);
	}


	public void BtnStart()
	{
		// Once set, further taps do nothing until Reset clears the flag.
		if(lockStart)return;
		lockStart=true;
		DoodlePlatform.HideFeatureview();
		Transition();
	}


	/// <summary>
	/// 过场！
	/// </summary>
	private void Transition()
	{
		// Copied into a local so that the scene-change callback keeps the level that was selected
		// when Start was tapped.
		LevelBean levelBean=selectLevelBean;
		
		// A RED or YELLOW status opens the warning dialog instead of starting; the bool tells the
		// dialog which of the two it is.
		if(levelDetail.powerStatus==LevelDetail.YELLOW || levelDetail.powerStatus==LevelDetail.RED)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_btn_normal);
			MainUIManager.Instance.Next(MainUIManager.UI_LEVEL_WARN,levelBean,levelDetail.powerStatus==LevelDetail.YELLOW);
		}
		else
		{
			// The energy cost is passed as a negative change. Only a true result leads to the
			// transition; false just plays the button sound.
			if(SingletonScript<BFController>.Instance.ChangeEnergy(-levelBean.EnergyCost,true))
			{
				EventDelegate.Callback action=()=>
				{
					// The level id is stored as the Loading scene's parameter before that scene is
					// entered, so the loading step knows which level to load.
					SceneManager.Instance.SetSceneParam("Loading",new Manager.MySceneParm(levelBean.LevelID,false));
					SingletonScript<brinenor.scene.SceneSwitcher>.Instance.EnterScene("Loading");
				};
				
				SingletonMonoBehaviour<TransitionManager>.Instance.Transition(action,true);
			}
			else
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_btn_normal);
			}
		}
	}

	private void BtnPrePage()
	{
		// SetPage returns false for an out-of-range page, so the sound plays only when the page
		// really changes, for example not when Previous is tapped on page 0.
		if(SetPage(currentPage-1))
			SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_switch_page);
	}

	private void BtnNextPage()
	{
		if(SetPage(currentPage+1))
			SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_switch_page);
	}

	public void SelectEntrance(int idx)
	{
		// Tapping a locked level does nothing, so the current selection and detail panel stay
		// unchanged.
		if(BFModel.UnlockLevelNum<entrances[idx].bean.Order)
		{
			return;
		}

		idxSelectEntrance=idx;

		selectLevelBean=entrances[idx].bean;
		
		// All highlights are cleared first, so only one slot is ever shown as selected.
		for(int i=0;i<entrances.Length;i++)
		{
			entrances[i].SetSelect(false);
		}
		
		entrances[idx].SetSelect(true);
		
		levelDetail.SetLevel(entrances[idx].bean);
		
	}


	/// <summary>
	/// 设置页码。
	/// </summary>
	private bool SetPage(int page,bool isSetEntrance=true)
	{
		// With 20 levels GetPageNum is 3, so only pages 0 to 2 are accepted.
		if(page<0 || page>=GetPageNum())
			return false;

		currentPage=page;

		// Example: page 2 with 20 levels gives start 16 and end 24, capped to 20, so four slots
		// are filled and four are hidden.
		int start=page*numItemsOnePage;
		
		int end=(page+1)*numItemsOnePage;
		end=end>level.CommonLevelNum()?level.CommonLevelNum():end;

		int idx=0;
		int unlock=BFModel.UnlockLevelNum;

		for(int i=start;i<end;i++)
		{
			entrances[idx].SetLevel(level.ListBean[i]);
			// i is a zero-based index compared with the unlock count: with an unlock count of 5,
			// indices 0 to 4 are unlocked.
			entrances[idx].SetLock(i>=unlock);
			entrances[idx].SetStar(SingletonScript<BFController>.Instance.model.GetStarOfLevel(i));
			idx++;
		}

		// Slots beyond the last level on the final page are hidden; SetLevel shows them again on a
		// fuller page.
		while(idx<numItemsOnePage)
		{
			entrances[idx++].SetVisible(false);
		}

		for(int i=0;i<entrances.Length;i++)
		{
			entrances[i].SetSelect(false);
		}

		// Reset passes false here because it then reselects the saved slot itself.
		if(isSetEntrance)
		{
			SelectEntrance(0);
		}

		return true;
	}

	private void SetDefaultPage()
	{
		// Example: a first unpassed level of 10 gives page 1 and slot 2.
		int firstUnpassLevel=model.GetFirstUnpassLevel();
		
		//根据未解锁的情况设置page。
		int page=firstUnpassLevel/numItemsOnePage;
		
		SetPage(page);
		
		SelectEntrance(firstUnpassLevel%numItemsOnePage);
	}

	/// <summary>
	/// 返回页的数量
	/// </summary>
	/// <returns>The page number.</returns>
	private int GetPageNum()
	{
		// This is ceiling division: 20 levels give 2 + 1 = 3 pages, and 16 levels give exactly 2.
		return level.CommonLevelNum() / numItemsOnePage + (level.CommonLevelNum() % numItemsOnePage == 0 ? 0 : 1);
	}

	public override void Reset(IUIState state,params object[] messages)
	{
		// The maximum is three stars per level, so 20 levels show something like "12/60".
		lbStarOwned.text=""+model.GetOwnedStarNum()+"/"+(level.CommonLevelNum()*3);

		
		lockStart=false;

		if(isFirstIn)
		{
			isFirstIn=false;
			SetDefaultPage();
		}
		else
		{
			SetPage(currentPage,false);
			SelectEntrance(idxSelectEntrance);
		}

		this.weaponBean=null;
		this.isFirstWin=false;
		// If any messages are passed, the first must be an int level id and the second a bool
		// first-win flag, or the casts throw.
		if(messages.Length>0)
		{
			int levelId=(int)messages[0];
			this.isFirstWin=(bool)messages[1];
			lastLevelBean=PMConfigReader.Instance.level.GetLevel(levelId);
			
			if(isFirstWin)
			{
				// The weapon to announce is the one whose order is one more than the order of the
				// level just won.
				weaponBean=PMConfigReader.Instance.weapon.GetWeapon(lastLevelBean.Order+1);
			}
		}
	}

	/// <summary>
	/// With no tutorial shown, a boss reward takes priority; otherwise the feature view appears and
	/// any pending new-weapon popup opens after 0.3 seconds. With a tutorial shown, the feature
	/// view is hidden.
	/// </summary>
	protected override void AfterTutorial(bool isShowTutor)
	{
		base.AfterTutorial(isShowTutor);
		if(!isShowTutor)
		{

			// ShowBossReward returns true when it queues a boss reward, which then takes the place
			// of the steps below.
			if(ShowBossReward())return;

			DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM_LEFT);

			if(weaponBean!=null)
			{
				Handler.Instance.ExecDelay(0.3f,()=>
				                           {
					                             MainUIManager.Instance.Next(MainUIManager.UI_NEW_WEAPON,weaponBean);
				                           });
			}
			                           
		}
		else
		{
			DoodlePlatform.HideFeatureview();
		}
	}

	private bool ShowBossReward()
	{
		// A reward popup is possible only after a first win on a known level that has a
		// boss-reward entry.
		if(!isFirstWin || lastLevelBean==null)
			return false;

		BossLevelRewardBean rewardBean=PMConfigReader.Instance.bossLevelReward.GetBean(lastLevelBean.LevelID);

		if(rewardBean==null)
			return false;

		Handler.Instance.ExecDelay(0.3f,()=>
       {
			MainUIManager.Instance.Next(MainUIManager.UI_BOSS_REWARD,lastLevelBean,rewardBean);
       });

		return true;
	}

	private bool IsBossLevel(LevelBean bean)
	{
		return bean.MissionType=="ProtectAndKillAllEnemy" || bean.MissionType=="StopEnemy" || bean.MissionType=="DestroyCrates";
	}

	private void AddDragListener(UnityEngine.Transform target)
	{
		// Only drag start and drag are hooked; the end of a drag is not needed because OnDrag
		// stops tracking after one page turn.
		UIEventListener listener=UIEventListener.Get(target.gameObject);
		listener.onDragStart=delegate(GameObject go) {
			OnDragStart(go);
		};
		listener.onDrag=delegate(GameObject go, Vector2 delta) {
			OnDrag(go,delta);
		};
	}
	
	void OnDragStart(GameObject go)
	{
		this.dragDist=0;
		this.isDragging=true;
	}
	
	void OnDrag(GameObject go, Vector2 delta)
	{
		if(isDragging)
		{
			this.dragDist+=delta.x;
			// Rightward drags go to the previous page and leftward drags to the next. Example:
			// deltas of 120 and then 90 add up to 210, so the previous page opens once and
			// tracking stops for the rest of that drag.
			if(dragDist>=200)
			{
				BtnPrePage();
				isDragging=false;
			}
			
			if(dragDist<-200)
			{
				BtnNextPage();
				isDragging=false;
			}
		}
	}

	public override IUIState LastState {
		get {
			// Going back from this panel always leads to the main page.
			return MainUIManager.Instance.GetState(MainUIManager.UI_MAIN_PAGE);
		}
	}

	/// <summary>
	/// 一个入口。
	/// </summary>
	private class Entrance
	{
		private UILevelModeState outer;
		private int idx;
		
		private UnityEngine.Transform gp;
		
		private UISprite iconLock;
		
		private UISprite bgLock;
		
		private UISprite iconMode;

		/// <summary>
		/// Null until SetLevel first runs; SelectEntrance and IsLock read it.
		/// </summary>
		public LevelBean bean;

		private UISprite picScene;

		private UILabel lbLevel;

		private UnityEngine.Transform select;

		private UISprite[] star=new UISprite[3];


		
		/// <summary>
		/// The index passed in is the slot position and is what the tap handler hands back to
		/// SelectEntrance.
		/// </summary>
		public Entrance(UnityEngine.Transform gp, UILevelModeState outer,int idx)
		{
			this.outer=outer;
			this.idx=idx;

			this.gp = gp;

			// A missing child is only logged, together with the slot index, before the lookups
			// below.
			if(gp.FindChild("levelmode_lv")==null)
			{
				Logger.D("null  "+idx);
			}


			lbLevel = gp.FindComponent<UILabel>("levelmode_lv/levelmode_lv");

			for(int i=0;i<3;i++)
				star[i] = gp.Find("levelmode_satr/levelmode_star"+i).GetComponent<UISprite>();

		
			picScene=gp.Find("levelmode_mission_pic_black").GetComponent<UISprite>();

			if(gp.Find("levelmode_level_lock_mask")==null)
			{
				Logger.D("null + "+idx);
			}

			iconMode=gp.FindComponent<UISprite>("levelmode_lv/levelmode_mode");
			bgLock=gp.Find("levelmode_level_lock_mask").GetComponent<UISprite>();
			iconLock=gp.Find("levelmode_lock").GetComponent<UISprite>();

			select = gp.Find("levelmode_select");

			UnityEngine.Transform selected = gp.Find("levelmode_level_select");

			// Tapping the slot's select area selects it through the owning panel, which also
			// checks the lock.
			GameObjectHelper.AddButtonScript(selected.gameObject,()=>{
				outer.SelectEntrance(idx);
			},GameObjectHelper.BtnType.Normal);

			// Adding drag listeners to the lock mask and the select area lets a swipe that starts
			// on an entrance still turn the page.
			outer.AddDragListener(bgLock.transform);
			outer.AddDragListener(selected);

		}
		/// <param name="isSelect">当前是否被选中.</param>
		public void SetSelect(bool isSelect)
		{
			// A locked slot never shows its highlight, even when asked to.
			select.gameObject.active=isSelect;

			if(IsLock())
			{
				select.gameObject.active=false;
			}
		}

		private bool IsLock()
		{
			// A slot with no level yet counts as unlocked.
			return bean!=null && bean.Order>BFModel.UnlockLevelNum;
		}

		/// <summary>
		/// A locked slot shows the lock icon and mask, with the mask and picture tinted an even
		/// grey of 180/256 per channel; unlocking resets all three to white.
		/// </summary>
		public void SetLock(bool isLock)
		{
			iconLock.gameObject.active=isLock;
			bgLock.gameObject.active=isLock;

			if(isLock)
			{
				float target=180;
				Color c=new Color(target/256,target/256,target/256);
				bgLock.color=c;
				this.picScene.color=c;
			}else
			{
				Color c=Color.white;
				bgLock.color=c;
				this.picScene.color=c;
				iconLock.color=c;
			}
		}
		
		public void SetLevel(LevelBean bean)
		{
			this.bean=bean;

			SetVisible (true);
			
			lbLevel.text = "Lv." + bean.Order;

			// Only these three map names change the picture; any other map leaves the previous
			// sprite in place.
			if(bean.Map=="0_City")
			{
				picScene.spriteName="mission_pic_city";
			}
			else if(bean.Map=="1_Dust")
			{
				picScene.spriteName="mission_pic_dust";
			}
			else if(bean.Map=="2_Battlefield")
			{
				picScene.spriteName="mission_pic_battlefield";
			}

			// The mission type string is used directly as the icon sprite name.
			iconMode.spriteName=bean.MissionType;
		}



		public void SetVisible(bool visible)
		{
			// Also called by SetLevel with true, so a slot hidden on a short page shows again when
			// refilled.
			gp.gameObject.SetActiveRecursively(visible);
		}

		/// <summary>
		/// 设置星星。
		/// </summary>
		/// <param name="numStar">-1表示还没通过。 0,1,2,3,表示三个星。</param>
		public void SetStar(int numStar)
		{
			// Example: 2 colours stars 0 and 1 yellow and star 2 dark; -1 is treated as 0, so all
			// three are dark.
			if(numStar<0)
			{
				//没通过关卡
				numStar=0;
			}

			for (int i = 0; i < numStar; i++) 
	        	star[i].color=Color.yellow;

			for (int i = numStar; i < 3; i++) 
				star[i].color=new Color(14.0f/255,43.0f/255,83.0f/255);

		}
	}


	/// <summary>
	/// 关卡详细信息。
	/// </summary>
	private class LevelDetail
	{
		
		/// <summary>
		/// SetLevel picks one of these; Transition treats RED and YELLOW as warnings.
		/// </summary>
		public const int RED = 0;
		public const int YELLOW = 1;
		public const int GREEN = 2;
		
		private UILabel lbPower;
		
		private UILabel lbEnergyCost;
		
		private UILabel lbMonyReward;
		
		private UILabel lbMissionTarget;

		private UISprite picScene;

		private UISprite iconLevelType;

		private UnityEngine.Transform gpUpgrade;
		
		private UnityEngine.Transform gpStart;
		
		private UILabel lbLevel;

		/// <summary>
		/// Written by SetLevel and read by the owning panel's Transition.
		/// </summary>
		public int powerStatus;

		public LevelDetail(UnityEngine.Transform root)
		{
			
			lbLevel = root.FindComponent<UILabel>("levelmode_mission_target/bg_lv/lb_lv");
			
			gpUpgrade = root.Find("levelmode_mission_play/levelmode_gun_upgrade");
			gpStart = root.Find("levelmode_mission_play/levelmode_mission_play");

			picScene=root.Find("levelmode_mission_target/levelmode_mission_pic").GetComponent<UISprite>();
			lbPower = root.Find("levelmode_gun/levelmode_num_damage").GetComponent<UILabel>();
			lbEnergyCost = root.Find("levelmode_reword/levelmode_cost_st").GetComponent<UILabel>();
			lbMonyReward =  root.Find("levelmode_reword/levelmode_num_reward").GetComponent<UILabel>();
			lbMissionTarget = root.Find("levelmode_mission_target/levelmode_mission_target").GetComponent<UILabel>();
			
			iconLevelType=root.FindComponent<UISprite>("levelmode_mission_target/levelmode_mission_target_icon");
			
		}

		private BFWeapon weapon
		{
			get
			{
				return SingletonScript<BFController>.Instance.model.Weapon;
			}
		}

		public void SetLevel(LevelBean bean)
		{
			
			lbLevel.text = "LV. "+bean.Order;
			lbMissionTarget.text = bean.MissionTarget.ToUpper();
			lbEnergyCost.text = "-"+bean.EnergyCost;
			// The upper bound is the base reward times the three-star ratio, truncated: 100 with a
			// ratio of 1.5 shows "100~150".
			lbMonyReward.text = ""+bean.NumReward+"~"+(int)(bean.NumReward*PMConfigReader.Instance.exGlobal.Level3StarRewardRatio);

			int weaponPower=weapon.GetMaxPowerOfEquiped();
			
			// Example: with PowerYellow 100 and PowerGreen 200, a power of 150 gives YELLOW, 99
			// gives RED and 200 gives GREEN.
			if(weaponPower<bean.PowerYellow)
			{
				powerStatus=RED;
			}
			else if(weaponPower<bean.PowerGreen)
			{
				powerStatus=YELLOW;
			}
			else
			{
				powerStatus=GREEN;
			}
			
			//格式化火力
			lbPower.text = BFWeapon.FormatPower(weaponPower,bean);
			
			//开始按钮or升级按钮
			SetStartOrUpgrade(bean);

			if(bean.Map=="0_City")
			{
				picScene.spriteName="mission_pic_city";
			}
			else if(bean.Map=="1_Dust")
			{
				picScene.spriteName="mission_pic_dust";
			}
			else if(bean.Map=="2_Battlefield")
			{
				picScene.spriteName="mission_pic_battlefield";
			}
			
			iconLevelType.spriteName=bean.MissionType;
		}

		/// <summary>
		/// 显示升级按钮or开始按钮。
		/// </summary>
		/// <param name="levelBean">Level bean.</param>
		private void SetStartOrUpgrade(LevelBean levelBean)
		{
			//显示升级按钮。

			//是否Power不足.
			bool isPowerLow=powerStatus==RED;
			//大关卡开始前
			bool showUpgrade=isPowerLow && levelBean.LevelID<=1;
			// The upgrade group replaces the start group only when power is RED and LevelID is at
			// most 1; in all other cases Start is shown.
			gpUpgrade.gameObject.SetActiveRecursively(showUpgrade);
			gpStart.gameObject.SetActiveRecursively(!showUpgrade);

		}

	}
}
