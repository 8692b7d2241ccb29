/*
 * Loads weapon rows, swaps the first two, and maps each StringID to its final list index.
 * GetWeapon finds a row by unlock level or by StringID. TotalGold lazily sums every row's unlock
 * gold.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon:AbsExcelData<WeaponBean, string>
{
	int totalGold;

	Dictionary<string, int> weaponID2Idx = new Dictionary<string, int> ();

    public Weapon(string fileName):base(fileName){
        // 换个位置 第一把枪一定是手枪
		WeaponBean swap = listBean[0];
		// At least two rows are needed, or this indexing throws.
		listBean[0] = listBean[1];
		listBean[1] = swap;

		for (int i = 0; i < listBean.Count; i++) {
			// The map is built after the swap so indices match the final order. A duplicate
			// StringID keeps its last index.
			weaponID2Idx [listBean [i].StringID] = i;
		}
    }

	public int TotalGold {
		get {
			// The total is summed on first read. A total that sums to 0 is recomputed on every
			// read.
			if (totalGold == 0) {
				for (int i = 0; i < ListBean.Count; i ++)
				{
					totalGold +=ListBean[i].UnlockGold;
				}
			}
			return totalGold;
		}
	}

	public int stringID2Idx(string stringID){
		// An unknown ID throws KeyNotFoundException.
		return weaponID2Idx [stringID];
	}

    protected override bool Equals(WeaponBean bean, string key) {
        return bean.StringID == key;
    }

    public WeaponBean GetWeapon(int unlockLevelOrder) {
        for (int i = 0; i < listBean.Count; i ++) {
            WeaponBean bean = listBean[i];
            // Returns the first weapon whose UnlockLevel equals the argument, or null.
            if (bean.UnlockLevel == unlockLevelOrder) {
                return bean;
            }
        }
        return null;
    }

    public WeaponBean GetWeapon(string stringID) {
        for (int i = 0; i < listBean.Count; i ++) {
            WeaponBean bean = listBean[i];
            if (bean.StringID == stringID) {
                return bean;
            }
        }
        return null;
    }

	public List<WeaponBean> ListBean {
		get {
			return listBean;
		}
		set {
			// Replacing the list does not rebuild weaponID2Idx or reset the cached gold total.
			listBean = value;
		}
	}

}
