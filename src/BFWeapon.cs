/*
 * Keeps per-weapon player state in PlayerPrefs: bought and seen flags, a level for each of four
 * gun components, and the equipped pistol and machine-gun IDs. Power, upgrade limits and prices
 * come from the upgrade table on the PMConfigReader singleton, looked up by weapon ID, component
 * type and level. NewUser must run first, because every read falls back to PlayerPrefs defaults
 * for keys never written.
 */
using UnityEngine;

public class BFWeapon  {
	/// <summary>
	/// Fixes which four component types Power and MaxPower add together, and in what order.
	/// </summary>
	UIWeaponState.GunComponentType[] allType = { UIWeaponState.GunComponentType.Damage, UIWeaponState.GunComponentType.ClipSize, UIWeaponState.GunComponentType.Reload, UIWeaponState.GunComponentType.FireRate };

    public static readonly string KEY_WEAPON = "KEY_WEAPON";
	public static readonly string KEY_PISTOL_EQUIP = "KEY_PISTOL_EQUIP";
	public static readonly string KEY_MACHINEGUN_EQUIP = "KEY_MACHINEGUN_EQUIP";

	/// <summary>
	/// Resets weapons 1 to 8 to unseen, unbought and level 1 on every component. It then grants and
	/// equips Weapon_1 as the pistol and Weapon_4 as the machine gun.
	/// </summary>
	public void NewUser(){
		for (int i = 1; i <= 8; i++) {
			// 初始化所有装备没有检查
			PlayerPrefs.SetInt(CheckKey(Key(i)), 0);

			PlayerPrefs.SetInt(BuyKey(Key(i)), 0);

			for (int j = 0; j < 4; j++) {
				// The loop variable 0 to 3 is cast to the enum. ComponentLevelKey turns it back
				// into the same integer suffix, e.g. "Weapon_2_comp_0".
				PlayerPrefs.SetInt(ComponentLevelKey(Key(i), (UIWeaponState.GunComponentType)j), 1);
			}
		}
		Check("Weapon_4");
		Buy("Weapon_4");

		Check("Weapon_1");
		Buy("Weapon_1");

		PlayerPrefs.SetString(KEY_PISTOL_EQUIP, "Weapon_1");
		PlayerPrefs.SetString(KEY_MACHINEGUN_EQUIP, "Weapon_4");
	}

	/// <summary>
	/// 兼容之前的版本
	/// </summary>
	public void BuyAllWeapon(){
		for (int i = 1; i <= 8; i++) {
			// Only the bought flags are set. The seen flags are left as they were.
			PlayerPrefs.SetInt(BuyKey(Key(i)), 1);
		}
	}

	public int CurrentLevel(string weaponID, UIWeaponState.GunComponentType type){
		// PlayerPrefs.GetInt returns 0 for a missing key, so a weapon never set up by NewUser
		// reads as level 0.
		return PlayerPrefs.GetInt(ComponentLevelKey(weaponID, type));
	}

	public void UpgradeLevel(string weaponID, UIWeaponState.GunComponentType type){
		int current = CurrentLevel(weaponID, type);
		int max = jalriNor.Unity.SingletonScript<PMConfigReader> .Instance.upgrade.MaxLevel (weaponID, type);

		// Raises the level by one only while it is below the table maximum. For example, current 3
		// and max 3 leaves the level at 3.
		if (current + 1 <= max) {
			PlayerPrefs.SetInt (ComponentLevelKey (weaponID, type), current + 1);
		}
	}

	public bool IsBought(string weaponID){
		return PlayerPrefs.GetInt(BuyKey(weaponID)) > 0;
	}

	public static void Buy(string weaponID){
		PlayerPrefs.SetInt (BuyKey (weaponID), 1);

		Check (weaponID);
	}

	public static void Check(string weaponID){
		PlayerPrefs.SetInt (CheckKey (weaponID), 1);
	}

	public bool IsCheck(string weaponID){
		return PlayerPrefs.GetInt (CheckKey (weaponID)) > 0;
	}

	public string Key(int id){
		// For example, Key(3) gives "Weapon_3".
		return "Weapon_" + id;
	}

	public string ComponentLevelKey(string weaponID, UIWeaponState.GunComponentType type){
		return weaponID + "_comp_" + (int)type;
	}

	public string PistolEuip(){
		return PlayerPrefs.GetString (KEY_PISTOL_EQUIP, string.Empty);
	}

	public string MachineGunEuip(){
		return PlayerPrefs.GetString (KEY_MACHINEGUN_EQUIP, string.Empty);
	}

	public string GetMaxPowerGunIDEuiped(){
		int pistol = Power (PistolEuip ());
		int machine = Power (MachineGunEuip());

		// On a tie the machine gun's ID is returned.
		if (pistol > machine) {
			return PistolEuip ();
		}

		return MachineGunEuip ();
	}

	public int GetMaxPowerOfEquiped(){
		return Power (GetMaxPowerGunIDEuiped ());
	}

	public static string FormatPower(int power, LevelBean bean){
		string str;

		// For example, power 50 with PowerYellow 60 and PowerGreen 100 gives "[ff0000]50[-]/100".
		if (power < bean.PowerYellow) {
			// 红色
			str = "[ff0000]" + power + "[-]";
		} else if (power < bean.PowerGreen) {
			// 黄色
			str = "[ffff00]"  + power + "[-]";
		} else {
			// 绿色
			str = "[00ff00]"  + power + "[-]";
		}
		str += "/" + bean.PowerGreen;

		return str;
	}

	public static string GetFormatPower(int power, LevelBean bean){
		// Uses the same thresholds as FormatPower but returns only the opening colour tag.
		if (power < bean.PowerYellow) {
			// 红色
			return "[ff0000]";
		} else if (power < bean.PowerGreen) {
			// 黄色
			return "[ffff00]";
		} else {
			// 绿色
			return "[00ff00]";
		}
	}

	public bool IsEquip(string weaponID){
		return PistolEuip () == weaponID || MachineGunEuip () == weaponID;
	}

	public void EquipWeapon(WeaponBean bean){
		// Any WeaponType other than "0_Pistol" fills the machine-gun slot.
		if (bean.WeaponType == "0_Pistol") {
			PlayerPrefs.SetString (KEY_PISTOL_EQUIP, bean.StringID);
		} else {
			PlayerPrefs.SetString (KEY_MACHINEGUN_EQUIP, bean.StringID);
		}
	}

	static string BuyKey(string weaponID){
		return weaponID + "_isbought";
	}

	static string CheckKey(string weaponID){
		return weaponID + "_ischeck";
	}

	public bool CanUpgrade(string weaponID){
		Upgrade u = jalriNor.Unity.SingletonScript<PMConfigReader> .Instance.upgrade;

		// True as soon as any one of the four components is below its table maximum.
		return CurrentLevel (weaponID, UIWeaponState.GunComponentType.ClipSize) < u.MaxLevel (weaponID, UIWeaponState.GunComponentType.ClipSize) ||
			CurrentLevel (weaponID, UIWeaponState.GunComponentType.Damage) < u.MaxLevel (weaponID, UIWeaponState.GunComponentType.Damage) ||
			CurrentLevel (weaponID, UIWeaponState.GunComponentType.FireRate) < u.MaxLevel (weaponID, UIWeaponState.GunComponentType.FireRate) ||
			CurrentLevel (weaponID, UIWeaponState.GunComponentType.Reload) < u.MaxLevel (weaponID, UIWeaponState.GunComponentType.Reload);
	}

	public int Power(string weaponID){
		Upgrade u = jalriNor.Unity.SingletonScript<PMConfigReader> .Instance.upgrade;
		int totalPower = 0;

		for (int i = 0; i < allType.Length; i++) {
			int current = CurrentLevel(weaponID, allType[i]);
			UpgradeBean bean = u.GetBean(weaponID, allType[i], current);
			// A component with no table row at its current level adds nothing. For example, a
			// weapon never set up reads level 0 everywhere.
			if (bean != null) {
				totalPower += (int)bean.Power;
			}
		}

		return totalPower;
	}

	public int NextLevelPower(string weaponID, UIWeaponState.GunComponentType type){
		Upgrade u = jalriNor.Unity.SingletonScript<PMConfigReader> .Instance.upgrade;
		int totalPower = Power(weaponID);
		int current = CurrentLevel(weaponID, type);

		// Swaps this component's current-level power for its next-level power in the total. For
		// example, total 100, current 20 and next 30 gives 110.
		int currentLevelPower = (int)u.GetBean(weaponID, type, current).Power;
		int nextLevelPower = (int)u.GetBean(weaponID, type, current + 1).Power;

		return totalPower + nextLevelPower - currentLevelPower;
	}

	public int MaxPower(string weaponID){
		Upgrade u = jalriNor.Unity.SingletonScript<PMConfigReader> .Instance.upgrade;
		
		int totalPower = 0;
		
		for (int i = 0; i < allType.Length; i++) {
			// Adds up each component's power at its own maximum level.
			totalPower += (int)u.GetBean(weaponID, allType[i], u.MaxLevel(weaponID, allType[i])).Power;
		}
		
		return totalPower;
	}

	// 如果帮新解锁的武器没有打开过装备界面，那么小红点提示
	// 一个条件是已经解锁武器 一个条件是没有解锁
	// 只处理已经解锁的情况
	public bool HasUnCheck(){
		int level = BFModel.UnlockLevelNum;
		for (int i = 1; i <= 8; i++) {
			WeaponBean bean = jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.weapon.GetBean(Key(i));
			// Returns true for the first weapon among 1 to 8 that is unlocked by the current level
			// count and has not yet been seen.
			if (level >= bean.UnlockLevel && !IsCheck(Key(i))) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 是否有足够的货币购买某一项的下一级升级。
	/// </summary>
	/// <returns><c>true</c>, if currency upgrade was enoughed, <c>false</c> otherwise.</returns>
	/// <param name="weaponID">Weapon ID.</param>
	public bool EnoughCurrencyUpgrade(string weaponID){
		Upgrade u = jalriNor.Unity.SingletonScript<PMConfigReader>.Instance.upgrade;
		for (int j = 0; j < 4; j++) {
			UIWeaponState.GunComponentType type = (UIWeaponState.GunComponentType)j;
			
			int current = CurrentLevel(weaponID, type);
			// Components already at their maximum level have no next cost, so they are skipped.
			if (current == u.MaxLevel(weaponID, type)) continue;
			
			UpgradeBean bean = u.GetBean(weaponID, type, current + 1);

			// Either currency alone is enough. The first component whose next level is covered by
			// cash or by gold returns true.
			if(BFModel.Cash >= bean.NumCash){
				return true;
			}
			if (BFModel.Gold >= bean.NumGold) {
				return true;
			}
		}
		return false;
	}
}
