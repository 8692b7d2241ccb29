/*
 * Tip table keyed by StringID, with random picks weighted by each row's Weight.
 */
using UnityEngine;

public class LoadingTips : AbsExcelData<LoadingTipsBean, string>
{
	//constructor
	public LoadingTips(string fileName):base(fileName){}
	
	//searcher
	protected override bool Equals(LoadingTipsBean bean, string key)
	{
		return bean.StringID == key;
	}
	
	public override LoadingTipsBean GetRandomBean()
    {
        int sum = 0;

        for (int i = 0; i < this.listBean.Count; i++)
            sum += listBean[i].Weight;

        // The maximum is exclusive: weights 1 and 3 give rand 0 to 3, so 0 picks the first row and
        // 1 to 3 the second.
        int rand = UnityEngine.Random.Range(0, sum);

        sum = 0;
        for (int i = 0; i < this.listBean.Count; i++)
        {
            sum += listBean[i].Weight;
            if (rand < sum)
                return listBean[i];
        }

        // Reached for an empty list or weights summing to zero.
        return null;
    }
}
