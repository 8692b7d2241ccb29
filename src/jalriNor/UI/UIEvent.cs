/*
 * Component that forwards its configured action and value, plus itself, to the UIActionHandler
 * singleton when DoAction is called.
 */
using UnityEngine;
using jalriNor.Unity;

namespace jalriNor.UI
{
    public class UIEvent : MonoBehaviour
    {
        public UIAction uiAction;
        public string actionValue;

        /// <summary>
        /// 用于外部连接
        /// </summary>
        public void DoAction()
        {
            SingletonScript<UIActionHandler>.Instance.HandleAction(uiAction, actionValue, this);
        }
    }
}
