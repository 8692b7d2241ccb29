using UnityEngine;

/// <summary>
/// Tutorial steps; the key lookup matches only the level, so it returns one of that level's steps.
/// </summary>
public class PlayingTutor : AbsExcelData<PlayingTutorBean, int>
{
	//constructor
	public PlayingTutor(string fileName):base(fileName){}
	
	//searcher
	protected override bool Equals(PlayingTutorBean bean, int key)
	{
		return bean.Level == key;
	}
	
	/// <summary>
	/// Finds the single step for a level and order, or null if there is none.
	/// </summary>
	public PlayingTutorBean GetTutorBean(int levelOrder, int step)
	{
		for (int i = 0; i < listBean.Count; i++)
			if (listBean[i].Level == levelOrder && listBean[i].Order == step)
				return listBean[i];
		
		return null;
	}

    //Lay bean tutorial tuong ung voi button dc hien thi
    public PlayingTutorBean GetShowingButton(int levelOrder)
    {
        PlayingTutorBean ret = null;
        int order = -1;

        // The gameplay-panel row with the highest Order wins, whatever the list order.
        for (int i = 0; i < listBean.Count; i++)
            if (listBean[i].Level == levelOrder && listBean[i].Order > order && listBean[i].Panel == "gameplaypanel")
            {
                ret = listBean[i];
                order = listBean[i].Order;
            }

        return ret;
    }
}
