/*
 * Serializable root of the UI data tree, holding a list of scene entries.
 */
using System;
using System.Collections.Generic;

namespace jalriNor.UI.Data
{
    [Serializable]
    public class UIManagerData : AbsUIData
    {
        public List<UISceneData> uiSceneDatas = new List<UISceneData>();
    }
}
