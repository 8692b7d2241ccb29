/*
 * Exposes global tuning numbers from a table of rows keyed by StringID, one named property per
 * row. Each getter runs a fresh GetBean lookup with a fixed key and reads the row's numeric Value,
 * so nothing is cached here and changes to the loaded rows show on the next read. Getters typed
 * int or float cast that value, while double getters return it untouched. NumFullEnergy is the one
 * getter that also reads game state, from the BFController singleton, so that instance must exist
 * before it is read.
 */
using UnityEngine;

public class ExGlobal : AbsExcelData<ExGlobalBean, string>
{
	//Properties
	public int InviteFriendGold
	{
		// Casting to int truncates toward zero, so a stored 2.9 reads as 2; the same holds for
		// every int getter here.
		get { return (int)GetBean("InviteFriendGold").Value; }
	}
	
	public int DailyGoldNum
	{
		get { return (int)GetBean("DailyGoldNum").Value; }
	}
	
	public int DailyGoldDays
	{
		get { return (int)GetBean("DailyGoldDays").Value; }
	}
	
	public int MainPageShowADInterval
	{
		get { return (int)GetBean("MainPageShowADInterval").Value; }
	}
	
	public int First3StarGold
	{
		get { return (int)GetBean("First3StarGold").Value; }
	}
	
	public int NewRecordGold
	{
		get { return (int)GetBean("NewRecordGold").Value; }
	}
	
	public float TrainingScoreToDDA
	{
		// The float cast keeps fractional values such as 0.75 but drops precision beyond roughly
		// seven significant digits.
		get { return (float)GetBean("TrainingScoreToDDA").Value; }
	}
	
	public float MinDDACoef
	{
		get { return (float)GetBean("MinDDACoef").Value; }
	}
	
	public float EnergyPerScore
	{
		get { return (float)GetBean("EnergyPerScore").Value; }
	}
	
	public int MaxEnergyPerFreeTraining
	{
		get { return (int)GetBean("MaxEnergyPerFreeTraining").Value; }
	}
	
	public int MinEnergyPerFreeTraining
	{
		get { return (int)GetBean("MinEnergyPerFreeTraining").Value; }
	}
	
	public float FailedReplayEnergyDiscount
	{
		get { return (float)GetBean("FailedReplayEnergyDiscount").Value; }
	}
	
	public float MaxHPPerScore
	{
		get { return (float)GetBean("MaxHPPerScore").Value; }
	}
	
	public int MaxHPPerFreeTraining
	{
		get { return (int)GetBean("MaxHPPerFreeTraining").Value; }
	}
	
	public int MinHPPerFreeTraining
	{
		get { return (int)GetBean("MinHPPerFreeTraining").Value; }
	}
	
	public int HeadshotScore
	{
		get { return (int)GetBean("HeadshotScore").Value; }
	}
	
	public int BodyshotScore
	{
		get { return (int)GetBean("BodyshotScore").Value; }
	}
	
	public int OneShotKillScore
	{
		get { return (int)GetBean("OneShotKillScore").Value; }
	}
	
	public int MaxTrainingCash
	{
		get { return (int)GetBean("MaxTrainingCash").Value; }
	}
	
	public int UnitTrainingCash
	{
		get { return (int)GetBean("UnitTrainingCash").Value; }
	}
	
	public int MinEnvSoundSecs
	{
		get { return (int)GetBean("MinEnvSoundSecs").Value; }
	}
	
	public int MaxEnvSoundSecs
	{
		get { return (int)GetBean("MaxEnvSoundSecs").Value; }
	}
	
	public int BotBaseAttack
	{
		get { return (int)GetBean("BotBaseAttack").Value; }
	}
	
	public int MaxCostPerSpin
	{
		get { return (int)GetBean("MaxCostPerSpin").Value; }
	}
	
	public float FireRateCoef
	{
		get { return (float)GetBean("FireRateCoef").Value; }
	}
	
	public int InitialHP
	{
		get { return (int)GetBean("InitialHP").Value; }
	}
	
	public int MaxHP
	{
		get { return (int)GetBean("MaxHP").Value; }
	}
	
	public int HPPerTraining
	{
		get { return (int)GetBean("HPPerTraining").Value; }
	}
	
	public int UnitTrainingGold
	{
		get { return (int)GetBean("UnitTrainingGold").Value; }
	}
	
	public int MaxTrainingGold
	{
		get { return (int)GetBean("MaxTrainingGold").Value; }
	}
	
	public int InitialFreeTrainingAmount
	{
		get { return (int)GetBean("InitialFreeTrainingAmount").Value; }
	}
	
	public int FreeTrainingHour
	{
		get { return (int)GetBean("FreeTrainingHour").Value; }
	}
	
	public int MaxFreeTraining
	{
		get { return (int)GetBean("MaxFreeTraining").Value; }
	}
	
	public double InitialCash
	{
		// Returned as stored, so fractional amounts survive, unlike the int getters.
		get { return GetBean("InitialCash").Value; }
	}
	
	public double InitialGold
	{
		get { return GetBean("InitialGold").Value; }
	}
	
	public double BotBaseHp
	{
		get { return GetBean("BotBaseHp").Value; }
	}
	
	public int NumFullEnergy
	{
		get { 
			// Read as a double first so the doubling happens before truncation.
			double num = GetBean("NumFullEnergy").Value;
			// With double energy active the cap doubles: a stored 50 gives 100, and 2.5 gives 5
			// rather than the 4 that truncating first would give.
			return (int)(jalriNor.Unity.SingletonScript<BFController>.Instance.model.Props.IsDoubleEnergy ? num * 2 : num); 
		}
	}
	
	public double TimeMinPerEnergy
	{
		get { return GetBean("TimeMinPerEnergy").Value; }
	}
	
	public float GunDamageCoef
	{
		get { return (float)GetBean("GunDamageCoef").Value; }
	}
	
	public double HeadshotRewardRatio
	{
		get { return GetBean("HeadshotRewardRatio").Value; }
	}
	
	public double Level2StarRewardRatio
	{
		get { return GetBean("Level2StarRewardRatio").Value; }
	}
	
	public double Level3StarRewardRatio
	{
		get { return GetBean("Level3StarRewardRatio").Value; }
	}
	
	public double FailedRewardRatio
	{
		get { return GetBean("FailedRewardRatio").Value; }
	}
	
	public double GoldCostPerCase
	{
		get { return GetBean("GoldCostPerCase").Value; }
	}
	
	public double InitialSpinAmount
	{
		get { return GetBean("InitialSpinAmount").Value; }
	}
	
	public int FreeSpinHour
	{
		// Hours are read as int, so a fractional hour in the table is dropped.
		get { return (int)GetBean("FreeSpinHour").Value; }
	}
	
	public int MaxFreeSpin
	{
		get { return (int)GetBean("MaxFreeSpin").Value; }
	}
	
	public double GoldCostPerSpin
	{
		get { return GetBean("GoldCostPerSpin").Value; }
	}
	
	//constructor
	public ExGlobal(string fileName):base(fileName){}
	
	//searcher
	protected override bool Equals(ExGlobalBean bean, string key)
	{
		// String equality is ordinal and case-sensitive, so every key passed to GetBean above must
		// match a row's StringID exactly.
		return bean.StringID == key;
	}
}
