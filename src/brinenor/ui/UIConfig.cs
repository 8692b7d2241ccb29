/*
 * Builds prefab paths by joining PrefabDir and a name, inserting a slash only when one is missing:
 * "loading" gives "UIPage/loading".
 */
using UnityEngine;

namespace brinenor.ui {
    public class UIConfig {
        public const string PrefabDir = "UIPage/";

        public static string GetPrefabPath(string prefabName) {
            if (PrefabDir.EndsWith("/"))
                return string.Format("{0}{1}", PrefabDir, prefabName);
            else
                return string.Format("{0}/{1}", PrefabDir, prefabName);
        }
    }
}
