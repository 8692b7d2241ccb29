/*
 * Stores upgrade rows, one for each weapon, component type and level. It scans them for a weapon's
 * maximum level or for the row at a given level. The constructor records the extremes of damage,
 * fire rate, clip size and reload across all weapons. The GetCurrent methods read a weapon's
 * stored component level from BFController's model and return that row's stat. Enum2Str maps
 * component enums to the type strings stored in the rows.
 */
using UnityEngine;
using jalriNor.Unity;

public class Upgrade:AbsExcelData<UpgradeBean, string>
{
    public const string TYPE_DAMAGE = "0_Damage";
    public const string TYPE_FIRE_RATE = "1_FireRate";
    public const string TYPE_RELOAD = "2_Reload";
    public const string TYPE_CLIP_SIZE = "3_ClipSize";

    /// <summary>
    /// 最大等级，与最大的星级同步
    /// </summary>
    private int maxLevel;
    private int maxDamage; 
    private int maxFireRate;
    private double minReload;
    private double maxReload;
    private int maxClipSize;

    public Upgrade(string fileName):base(fileName){
        // Each extreme starts at a sentinel so the first matching row replaces it. If the table
        // has no row of a type, that sentinel stays, e.g. MaxDamage stays int.MinValue.
        maxLevel = int.MinValue;
        maxDamage = int.MinValue;
        maxFireRate = int.MinValue;
        minReload = 1000000;
        maxReload = -100000;

        maxClipSize = int.MinValue;

        for (int i = 0; i < listBean.Count; i ++) {
            UpgradeBean bean = listBean[i];
            // This is the highest level across every weapon and type, not per weapon.
            if (bean.UpgradeLevel > maxLevel) {
                maxLevel = bean.UpgradeLevel;
            }

            if(bean.UpgradeType == TYPE_RELOAD && bean.Reload > maxReload) maxReload = bean.Reload;
            // Clip size, damage and fire rate are truncated to int when stored, but compared
            // before truncation.
            if(bean.UpgradeType == TYPE_CLIP_SIZE && bean.ClipSize > maxClipSize) maxClipSize = (int)bean.ClipSize;
            if(bean.UpgradeType == TYPE_DAMAGE && bean.Damage > maxDamage) maxDamage = (int)bean.Damage;
            if(bean.UpgradeType == TYPE_FIRE_RATE && bean.FireRate > maxFireRate) maxFireRate = (int)bean.FireRate;
            if(bean.UpgradeType == TYPE_RELOAD && bean.Reload < minReload) minReload = bean.Reload;
        }
    }

    public int MaxDamage {
        get {
            return maxDamage;
        }
    }

    public int MaxFireRate {
        get {
            return maxFireRate;
        }
    }

    public float MinReload {
        get {
            return (float)minReload;
        }
    }


    public int MaxClipSize {
        get {
            return maxClipSize;
        }
    }

    public double MaxReload {
        get {
            // Adds 0.2 to the largest reload, so 2.5 becomes about 2.7.
            return maxReload + 0.2f;
        }
    }

    public int MaxLevel(string weaponID, string upgradeType){
        // Starts at 0, so a weapon and type with no rows reports a maximum level of 0.
        int max = 0;
        for (int i = 0; i < listBean.Count; i ++) {
            UpgradeBean bean = listBean[i];
            if (bean.WeaponID == weaponID && bean.UpgradeType == upgradeType) {
                if (bean.UpgradeLevel > max) {
                    max = bean.UpgradeLevel;
                }
            }
        }

        return max;
    }

    public int MaxLevel(string weaponID, UIWeaponState.GunComponentType type){
        return MaxLevel (weaponID, Enum2Str (type));
    }

    protected override bool Equals(UpgradeBean bean, string key) {
		return bean.StringID == key;
    }

	public UpgradeBean GetBean(string weaponID, string type, int level){
        for(int i = 0; i < listBean.Count; i ++){
            UpgradeBean bean = listBean[i];
			// Returns the first row matching weapon, level and type, or null if none does.
			if(bean.WeaponID == weaponID && bean.UpgradeLevel == level && bean.UpgradeType == type){
                return bean;
            }
        }
        return null;
    }

	public UpgradeBean GetBean(string weaponID, UIWeaponState.GunComponentType type, int level){
		string t = Enum2Str (type);
		for (int i = 0; i < listBean.Count; i++) {
			UpgradeBean bean = listBean [i];
			if (bean.WeaponID == weaponID && bean.UpgradeLevel == level && bean.UpgradeType == t) {
				return bean;
			}
		}
		return null;
	}

	// Damage
    public int GetDamage(string weaponID, int level){
        UpgradeBean bean = GetBean (weaponID, TYPE_DAMAGE, level);
        // A missing row leaves bean null, so reading Damage throws.
        return (int)(bean.Damage);
    }

	public int GetCurrentDamage(string weaponID){
		// The level comes from the player's saved state through the BFController singleton, not
		// from this table.
		int weaponLevel = SingletonScript<BFController>.Instance.model.Weapon.CurrentLevel (weaponID, UIWeaponState.GunComponentType.Damage);
		return GetDamage (weaponID, weaponLevel);
	}

	// FireRate
	public int GetFireRate(string weaponID, int level){
		UpgradeBean bean = GetBean (weaponID, TYPE_FIRE_RATE, level);
		return (int)(bean.FireRate);
	}

	public int GetCurrentFireRate(string weaponID){
		int weaponLevel = SingletonScript<BFController>.Instance.model.Weapon.CurrentLevel (weaponID, UIWeaponState.GunComponentType.FireRate);
		return GetFireRate (weaponID, weaponLevel);
	}

	// Reload
	public float GetReload(string weaponID, int level){
		UpgradeBean bean = GetBean (weaponID, TYPE_RELOAD, level);
		return (float)(bean.Reload);
	}

	public float GetCurrentReload(string weaponID){
		int weaponLevel = SingletonScript<BFController>.Instance.model.Weapon.CurrentLevel (weaponID, UIWeaponState.GunComponentType.Reload);
		return GetReload (weaponID, weaponLevel);
	}

	// ClipSize
	public int GetClipSize(string weaponID, int level){
		UpgradeBean bean = GetBean (weaponID, TYPE_CLIP_SIZE, level);
        if(bean == null) {
            // The weapon and level are logged before the read. A null bean still throws on the
            // next line.
            jalriNor.Devs.Logger.D(weaponID + ", " + level + " 3_ClipSize");
        }
        return (int)(bean.ClipSize);
	}

	/// <summary>
	/// 升级性价比
	/// </summary>
	/// <returns>The cost performance.</returns>
	/// <param name="weaponID">Weapon ID.</param>
	/// <param name="type">Type.</param>
	/// <param name="level">Level.</param>
	public float GetCostPerformance(string weaponID, UIWeaponState.GunComponentType type, int level){
        // Returns -1 at maximum level, where no next row exists.
        if(level == MaxLevel(weaponID, type)) {
            return -1;
        }
		UpgradeBean current = GetBean (weaponID, type, level);
		UpgradeBean nextLevel = GetBean (weaponID, type, level + 1);

		// 不够钱买不计算
		if (BFModel.Cash < nextLevel.NumCash && BFModel.Gold < nextLevel.NumGold) {
			return -1;
		}

		// This is power gained per unit of cash. For example, power 40 to 55 costing 300 cash
		// gives 15 / 300 = 0.05.
		return (float)((nextLevel.Power - current.Power) * 1f / nextLevel.NumCash);
	}

	// ClipSize
	public int GetCurrentClipSize(string weaponID){
		int weaponLevel = SingletonScript<BFController>.Instance.model.Weapon.CurrentLevel (weaponID, UIWeaponState.GunComponentType.ClipSize);
		return GetClipSize (weaponID, weaponLevel);
	}
		

	public string Enum2Str(UIWeaponState.GunComponentType type){
		switch (type) {
		case UIWeaponState.GunComponentType.ClipSize:
			return TYPE_CLIP_SIZE;
		case UIWeaponState.GunComponentType.Damage:
			return TYPE_DAMAGE;
		case UIWeaponState.GunComponentType.FireRate:
			return TYPE_FIRE_RATE;
		case UIWeaponState.GunComponentType.Reload:
			return TYPE_RELOAD;
		default:
			// Any unlisted enum value falls back to the clip-size type.
			return  TYPE_CLIP_SIZE;
		}
	}
}    
