/*
 * Shop item table keyed by StringID, with named properties returning fixed rows through a fresh
 * GetBean lookup on each read.
 */
using UnityEngine;

public class Prop : AbsExcelData<PropBean, string>
{
	//Access to property
	public PropBean Weapon_VIP
    {
        get { return GetBean("Weapon_VIP"); }
    }

    public PropBean EasyMode
    {
        get { return GetBean("EasyMode"); }
    }

    public PropBean FreeTrain
    {
        // The row ID differs from the property name; the ID string is what the lookup matches.
        get { return GetBean("RefillFreeTraining"); }
    }

    public PropBean MedKit
    {
        get { return GetBean("Booster_HealthKit"); }
    }

    public PropBean Grenade
    {
        get { return GetBean("Booster_Grenade"); }
    }

    public PropBean MedkitGrenade
    {
        get { return GetBean("Booster_Grenade_HealthKit"); }
    }

    public PropBean Energy
    {
        get { return GetBean("RefillEnergy"); }
    }

    public PropBean DoubleEnergy
    {
        // The key is used exactly as spelled, since matching is exact.
        get { return GetBean("Enegy_VIP"); }
    }

    public PropBean DoubleTrain
    {
        get { return GetBean("Training_VIP"); }
    }

    /// <summary>
    /// Reads the same Weapon_VIP row as the Weapon_VIP property.
    /// </summary>
    public PropBean AllGun
    {
        get { return GetBean("Weapon_VIP"); }
    }
	
	//constructor
	public Prop(string fileName):base(fileName){}
	
	//searcher
	protected override bool Equals(PropBean bean, string key)
	{
		return bean.StringID == key;
	}
}
