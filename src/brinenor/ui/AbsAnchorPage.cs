/*
 * Base for anchor pages, which never join SDUIManager's back chain.
 */
using UnityEngine;
namespace brinenor.ui {
    public abstract  class AbsAnchorPage : AbsPage {

        public AbsAnchorPage(UILife life, string prefabName) : base(life, PageType.Anchor, false, prefabName) { }

    }
}
