/*
 * Stores failure-message rows, keyed by StringID for GetBean, and finds a message by mission type
 * and failure type.
 */
using UnityEngine;

public class FailedText:AbsExcelData<FailedTextBean, string>
{
    /// <summary>
    /// These are failure type strings of the kind GetFailText compares against FailedType.
    /// </summary>
    public const string TimesUp = "TimesUp";
    public const string PlayerDead = "PlayerDead";
    public const string HostageBeenKilled = "HostageBeenKilled";
    public const string EnemyArrivedBombsite = "EnemyArrivedBombsite";

    public FailedText(string fileName):base(fileName){
    }
    protected override bool Equals(FailedTextBean bean, string key) {
        return bean.StringID == key;
    } 
    /// <summary>
    /// Returns the text of the first row, in file order, that matches both types. If none matches,
    /// it returns an empty string.
    /// </summary>
    public string GetFailText(string missionType, string failedType){
        for (int i = 0; i < listBean.Count; i++)
        {
            FailedTextBean bean = listBean[i];
            if (bean.MissionType == missionType && bean.FailedType == failedType)
            {
                return bean.Text;
            }
        }
        return string.Empty;
    }
}
