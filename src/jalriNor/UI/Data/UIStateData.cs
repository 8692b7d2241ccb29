/*
 * Serializable state node holding its action entries in a list initialized empty.
 */
using System;
using System.Collections.Generic;

namespace jalriNor.UI.Data
{
    [Serializable]
    public class UIStateData : AbsUIData
    {
        public List<UIActionData> uiActionDatas = new List<UIActionData>();
    }
}
