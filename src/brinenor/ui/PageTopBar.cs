/*
 * Global anchor page holding a back button, which steps SDUIManager back one page unless the
 * static canPress is false.
 */
using UnityEngine;

using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

using Manager;

using brinenor.ui;

namespace brinenor.ui{
	public class PageTopBar:AbsAnchorPage{
        public PageTopBar() : base(UILife.Global, "topbar") { }
        /// <summary>
        /// This flag is separate from WinTopBar.canPress, which SceneSwitcher toggles during loads.
        /// </summary>
        public static bool canPress = true;

		protected override void Initiate()
		{
			InitButton ("prefightstadium_topbar/prefightstadium_topbar_backpanel/prefightstadium_topbar_backbutton", BtnBack, GameObjectHelper.BtnType.Normal);
		}
		
		/// <summary>
		/// Unlike AbsPage.InitButton, this keeps any existing UIImageButton and returns nothing.
		/// </summary>
		private void InitButton(string path,EventDelegate.Callback callback,GameObjectHelper.BtnType type = GameObjectHelper.BtnType.Normal)
		{
			var tf = Transform.Find (path);
			GameObjectHelper.AddButtonScript(tf.gameObject,callback,type);
		}
		private void BtnBack()
		{
            if (canPress == false) return;
			SDUIManager.Instance.Last ();
		}

        public void Refresh()
        {
        }
	}
}
