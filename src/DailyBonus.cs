/*
 * Table of daily bonus rows, matched to an integer key by Day.
 */
using UnityEngine;

public class DailyBonus : AbsExcelData<DailyBonusBean, int>
{
	public DailyBonus(string fileName):base(fileName){}
	
	protected override bool Equals(DailyBonusBean bean, int key)
	{
		return bean.Day == key;
	}
}
