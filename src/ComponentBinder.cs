/*
 * Stores serializable binding entries, each naming a source object path and component type plus a
 * target object path, component type and field; ToString prints all five on one line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComponentBinder : MonoBehaviour
{
    public bool reset;
    
    public List<ComponentBindInfo> componentBindInfos;

    [Serializable]
    public class ComponentBindInfo
    {
        public string fromGoPath;
        public string fromCompTypeName;
        public string toGoPath;
        public string toCompTypeName;
        public string toFieldName;

        public override string ToString()
        {
            return string.Format("fromGoPath:{0}, fromCompTypeName:{1}, toGoPath:{2}, toCompTypeName:{3}, toFieldName:{4}", fromGoPath, fromCompTypeName, toGoPath, toCompTypeName, toFieldName);
        }
    }
}
