/*
 * Serializable scene node holding its list of state entries, initialized empty.
 */
using System;
using System.Collections.Generic;

namespace jalriNor.UI.Data
{
    [Serializable]
    public class UISceneData : AbsUIData
    {
        public List<UIStateData> uiStateDatas = new List<UIStateData>();
    }
}
