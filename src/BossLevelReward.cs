/*
 * Table of boss level reward rows, each matched to an integer key by LevelID.
 */
using UnityEngine;

public class BossLevelReward : AbsExcelData<BossLevelRewardBean, int>
{
	public BossLevelReward(string fileName):base(fileName){}
	
	protected override bool Equals(BossLevelRewardBean bean, int key)
	{
		return bean.LevelID == key;
	}
}
