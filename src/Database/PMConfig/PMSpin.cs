/*
 * Spin table whose rows are matched to a string key by exact, case-sensitive StringID comparison.
 */
using UnityEngine;

namespace Database.PMConfig
{	
	public class PMSpin : AbsExcelData<SpinBean, string>
	{
		//constructor
		public PMSpin(string fileName):base(fileName){
		}
		
		//searcher
		protected override bool Equals (SpinBean bean, string key)
		{
			return bean.StringID == key;
		}

	}
}
