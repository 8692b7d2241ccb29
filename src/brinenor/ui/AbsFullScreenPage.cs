/*
 * Base for full-screen pages, each of which chooses whether the top bar shows.
 */
using UnityEngine;
namespace brinenor.ui {
    public abstract  class AbsFullScreenPage : AbsPage {

        public AbsFullScreenPage(UILife life, bool hasTopbar, string prefabName) : base(life, PageType.FullScreen, hasTopbar, prefabName){ }

    }

}
