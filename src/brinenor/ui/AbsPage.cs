using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

namespace brinenor.ui {
    /// <summary>
    /// Base for a UI page. It wraps one prefab instance under the UI root, links to the page shown
    /// before it, and holds registered widgets keyed by type. Show and Close toggle the instance,
    /// turn on or off the TimeHandler manager named after the page's runtime type, and forward to
    /// every widget. The instance is created in the constructor, and again on GameObject access
    /// whenever it is missing.
    /// </summary>
    public abstract  class AbsPage {

        public UILife life;
        public PageType pageType;
        public bool hasTopbar;
        public string prefabName;
        public object parm;

        private AbsPage mLastPage;
        private Transform mTransform;
        private GameObject mGameObject;
        
        private Dictionary<string, IWidget> widgets = new Dictionary<string, IWidget>();

        protected abstract void Initiate();

        protected AbsPage(UILife life,  PageType pageType,bool hasTopbar ,string prefabName) {
            this.life = life;
            this.pageType = pageType;
            this.hasTopbar = hasTopbar;
            this.prefabName = prefabName;
            // The prefab is instantiated before Initiate so subclasses can look up its children.
            // Initiate runs before the subclass constructor body, so it cannot rely on values set
            // there.
            InstantiateUI();
            Initiate();
        }

        public virtual AbsPage LastPage {
            get { return mLastPage; }

            set { mLastPage = value; }
        }

        public Transform Transform {
            get { return GameObject.transform; }
        }

        public GameObject GameObject {
            get {
                // Unity's null check is true for a destroyed object, so access re-instantiates it.
                InstantiateUI();
                return mGameObject;
            }
        }

        public bool isActive
        {
            // Unlike GameObject, this check never instantiates.
            get { return mGameObject != null && mGameObject.activeSelf; } 
        }

        public virtual void Show() {
            if (GameObject != null) {
                GameObject.SetActiveRecursively(true);
            }
            // Activation clears any events already queued on that manager.
            Util.TimeHandler.Instance.Active(this.GetType());

            foreach(var w in this.widgets.Values) {
                w.Show();
            }
        }


        public virtual void Close() {
            if (GameObject != null) {
                GameObject.SetActiveRecursively(false);
            }
            Util.TimeHandler.Instance.UnActive(this.GetType());

            foreach(var w in this.widgets.Values) {
                w.Close();
            }
        }

        public void InstantiateUI() {
            if (mGameObject == null) {
                mGameObject = GameObjectHelper.Initiate(UIConfig.GetPrefabPath(prefabName));
                mGameObject.SetActiveRecursively(true);

                // Global pages go under fixedRoot, other dialogue pages under popupRoot, and all
                // remaining pages under normalRoot.
                if (life == UILife.Global)
                    mGameObject.transform.SetParent(TTUIRoot.Instance.fixedRoot);
                else if (pageType == PageType.Dialogue)
                    mGameObject.transform.SetParent(TTUIRoot.Instance.popupRoot);
                else
                    mGameObject.transform.SetParent(TTUIRoot.Instance.normalRoot);

                if (life == UILife.Global)
                    Object.DontDestroyOnLoad(mGameObject);
            }
        }

        protected virtual UIButton InitButton(string path, EventDelegate.Callback callback, GameObjectHelper.BtnType type = GameObjectHelper.BtnType.Normal)
        {
            var tf = Transform.Find(path);
            if (tf != null) {
                tf.gameObject.RemoveComponent<UIImageButton>();
                return GameObjectHelper.AddButtonScript(tf.gameObject, callback, type);
            }
                

            // Returns null when path names no child.
            return null;
        }

        protected void RegisterWidget(IWidget widget) {
            // Widgets are keyed by runtime type name, so registering two widgets of the same type
            // throws from Dictionary.Add.
            this.widgets.Add(widget.GetType().ToString(), widget);
        }

        public T GetWidget<T>() where T : IWidget{
            System.Type type = typeof(T);
            IWidget widget;
            // Only the exact registered type matches, and a missing type yields null.
            this.widgets.TryGetValue(type.ToString(), out widget);
            return (T)widget;
        }
    }
}
