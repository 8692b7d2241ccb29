/*
 * Base for dialogue pages, which are built without a top bar.
 */
using UnityEngine;
namespace brinenor.ui {
    public abstract class AbsDialogPage : AbsPage {

        public AbsDialogPage(UILife life, string prefabName) : base(life, PageType.Dialogue, false, prefabName) { }

    }
}
