/*
 * Offer table whose rows are matched by exact StringID.
 */
using UnityEngine;

public class LTOffer : AbsExcelData<LTOfferBean, string>
{
	//constructor
	public LTOffer(string fileName):base(fileName){}
	
	//searcher
	protected override bool Equals(LTOfferBean bean, string key)
	{
		return bean.StringID == key;
	}
	
	public LTOfferBean GetLtoBean()
	{
		// Always reads the row with the fixed ID LTO_1.
		return GetBean("LTO_1");
	}
}
