/*
 * Warns that the player's weapon power is low before a level starts, showing the equipped power
 * against the level. Reset takes the level bean and a yellow flag from the panel that opens it.
 * With a yellow warning the player can still start, which spends energy and loads the level. With
 * a red warning only the upgrade path is offered. The upgrade button closes the dialog and opens
 * either the upgrade screen or the weapon list.
 */
using jalriNor.Cs;
using jalriNor.Devs;
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

public class UILevelWarnState : AbsDialogState
{
	private UILabel lbPower;

	private LevelBean levelBean;

	private bool isYellow;

	private UnityEngine.Transform gpStart;
	
	private UnityEngine.Transform gpUpgradeYellow;

	private UnityEngine.Transform gpUpgradeRed;

	// Set once Start has spent the energy, so a second tap before the level loads spends none.
	private bool isStarting;

	public UILevelWarnState(string key, bool hasTopBar):base(key, hasTopBar)
	{

		lbPower = transform.FindComponent<UILabel>("levelwarning_num_damage");

		gpStart=transform.Find("levelwarning_start");
		gpUpgradeYellow=transform.Find("levelwarning_weapon_buttons");
		gpUpgradeRed=transform.Find("levelwarning_weapon_buttons_red");

		InitButton("levelwarning_start/levelwarning_buy_back",BtnStart,GameObjectHelper.BtnType.None);
		InitButton("levelwarning_weapon_buttons/levelwarning_upgrade",BtnWeapon,GameObjectHelper.BtnType.Normal);
		InitButton("levelwarning_weapon_buttons_red/levelwarning_upgrade",BtnWeapon,GameObjectHelper.BtnType.Normal);


		var btn=InitButton("levelwarning_closepanel/levelwarning_closebutton",BtnClose,GameObjectHelper.BtnType.Back);
		// All colour states are set to the default colour, so the close button shows no press or
		// hover tint.
		btn.disabledColor=btn.pressed=btn.hover=btn.defaultColor;
    }

	private void BtnClose()
	{
		MainUIManager.Instance.Last();
	}

	private void BtnStart()
	{
		if(isStarting)return;
		// With too little energy the dialog plays the button sound and closes.
		if(model.Energy<levelBean.EnergyCost)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_btn_normal);
			MainUIManager.Instance.Last();
		}
		if(SingletonScript<BFController>.Instance.ChangeEnergy(-levelBean.EnergyCost,false))
		{
			isStarting=true;
			SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_btn_play);
			EventDelegate.Callback action=() =>
			{
				SceneManager.Instance.SetSceneParam("Loading",new Manager.MySceneParm(levelBean.LevelID,false));
				SingletonScript<brinenor.scene.SceneSwitcher>.Instance.EnterScene("Loading");
			};

			SingletonMonoBehaviour<TransitionManager>.Instance.Transition(action,true);

		}
	}

	private void BtnWeapon()
	{
		MainUIManager.Instance.Last();

		// The dialog closes first, then the screen for the highest-power equipped gun opens: the
		// upgrade screen if it can still be upgraded, otherwise the weapon list.
		WeaponBean weapon=SingletonScript<PMConfigReader>.Instance.weapon.GetWeapon(model.Weapon.GetMaxPowerGunIDEuiped());
		if(model.Weapon.CanUpgrade(weapon.StringID))
		{
			MainUIManager.Instance.Next(MainUIManager.UI_UPGRADE,weapon);
		}
		else
		{
			MainUIManager.Instance.Next(MainUIManager.UI_WEAPON,true);
		}
	}

	public override void Prepare()
	{
		this.gameObject.SetActiveRecursively(false);
	}
	
	
	private void SetPage()
	{

		if(levelBean==null)return;
		int power = model.Weapon.GetMaxPowerOfEquiped();
		
		lbPower.text=BFWeapon.FormatPower(power,levelBean);

	}
	
	public override void Reset(IUIState state,params object[] messages)
	{

		isYellow=false;
		isStarting=false;
		if(messages!=null && messages.Length>0)
		{
			levelBean=(LevelBean)messages[0];
			// isYellow is true only when a second message exists, is a bool and is true; anything
			// else means the red layout.
			isYellow=messages.Length>1 && messages[1] is bool ? (bool)messages[1] : false;
		}

		// The yellow layout offers Start and an upgrade button; the red layout offers only its own
		// upgrade button, so a red warning cannot start the level from here.
		gpStart.gameObject.SetActiveRecursively(isYellow);
		gpUpgradeYellow.gameObject.SetActiveRecursively(isYellow);
		gpUpgradeRed.gameObject.SetActiveRecursively(!isYellow);

		// Does nothing if no level bean has ever been passed.
		SetPage();
	}
}
