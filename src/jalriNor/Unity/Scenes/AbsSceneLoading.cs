/*
 * Base scene behaviour that, on Start, asynchronously loads defaultLoading through the
 * SceneManager singleton, unless a subclass's LoadingHandled override returns true or a load is
 * already running.
 */
using jalriNor;
using UnityEngine;

namespace jalriNor.Unity.Scenes
{
    public abstract class AbsSceneLoading : MonoBehaviour
    {
        public string defaultLoading;
        public virtual void Start()
        {
            if (!LoadingHandled())
            {
                ISceneManager manager = Cs.Singleton<SceneManager>.Instance;
                if (!manager.IsLoading())
                {
                    manager.LoadLevelAsync(defaultLoading, null, null, null, null);
                }
            }
        }

        public virtual bool LoadingHandled()
        {
            return false;
        }
    }
}
