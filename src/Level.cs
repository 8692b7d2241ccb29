/*
 * Loads level rows, sorts them by Order and counts the free-training rows, so that non-training
 * levels can be counted apart. GetBean matches on Order, while GetLevel searches by LevelID.
 * CreateDailyEventBean builds a row through a factory singleton rather than reading the list.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Unity;
using Game;

public class Level:AbsExcelData<LevelBean, int>
{
    /// <summary>
    /// 每日事件关卡ID
    /// </summary>
    public const int DailyEventLevelID = 11111111;  

    /// <summary>
    /// 训练关卡数
    /// </summary>
    private int trainLevelNum;

    public Level(string fileName) : base(fileName){
        trainLevelNum = 0;
        // After this sort, list position follows Order, which both GetBean and callers of ListBean
        // depend on.
        listBean.Sort(delegate(LevelBean a, LevelBean b) {
            return a.Order - b.Order;
        } );

        for(int i = 0; i < listBean.Count; i++){
            // Only rows whose MissionType is exactly "Bot_FreeTraining" count as training levels.
            if(listBean[i].MissionType == "Bot_FreeTraining") {
                trainLevelNum++;
            }
        }
    }

    int cmp(LevelBean a, LevelBean b) {
        return a.Order - b.Order;
    }

    protected override bool Equals(LevelBean bean, int key) {
        return bean.Order == key;
    }

    public LevelBean GetLevel(int levelID){
        for (int i = 0; i < listBean.Count; i ++) {
            if (listBean[i].LevelID == levelID) {
                return listBean [i];
            }
        }
        // Returns null when no row has this LevelID.
        return null;
    }

    public LevelBean CreateDailyEventBean()
    {
        return SingletonScript<DailyEventLevelFactory>.Instance.Create();
    }

    /// <summary>
    /// 除去训练关数量
    /// </summary>
    /// <returns>The level number.</returns>
    public int CommonLevelNum(){
        // For example, 30 rows of which 5 are training gives 25.
        return listBean.Count - trainLevelNum;
    }

	public List<LevelBean> ListBean {
		get {
			return listBean;
		}
		// Replacing the list does not recount training levels or clear GetBean's cache. Both keep
		// reflecting the list loaded in the constructor.
		set {
			listBean = value;
		}
	}

}
