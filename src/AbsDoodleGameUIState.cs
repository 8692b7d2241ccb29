/*
 * Abstract base for screens that run as coroutine UI states. Popping a state replays the same
 * coroutines as pushing it. Each subclass names its panel through GoName, and `GetPanel`,
 * `gameObject` and `transform` look that panel up in the object pool on every access. `OnShow`
 * shows or closes the shared top bar according to `hasTopBar`, except for dialog states. `OnClose`
 * hides the platform ad views. `InitButton` wires callbacks to child paths under the panel.
 * `OnTutorial` picks a tutorial manager by scene and stores what it returns in `isTriggerTutor`.
 */
using UnityEngine;
using System.Collections;
using jalriNor.UI;
using System.Collections.Generic;
using jalriNor.Devs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public abstract class AbsDoodleGameUIState : AbsCoroutineUIState
{
    /// <summary>
    /// Holds the result of the last `OnTutorial` call, so subclasses can check whether a tutorial
    /// started.
    /// </summary>
    protected bool isTriggerTutor;
	protected bool hasTopBar;
    private Camera mainCamera;
    public AbsDoodleGameUIState(string key, bool hasTopBar)
        : base(key)
    {

        // Decides later in `OnShow` whether `WinTopBar` is shown or closed for this screen.
        this.hasTopBar = hasTopBar;
    }

    protected BFModel model
    {
        get { return SingletonScript<BFController>.Instance.model; }
    }

    protected BFController controller
    {
        get { return SingletonScript<BFController>.Instance; }
    }

    public GameObject gameObject
    {
        // Each read runs a pool lookup by GoName, so the panel must already be in the pool when
        // this is used.
        get { return GetPanel().gameObject; }
    }

    public Transform transform
    {
        get { return GetPanel().transform; }
    }

    public override IEnumerator PopIn(IUIState state, params object[] messages)
    {
        // The `PushIn` enumerator is stepped by hand and each value is yielded on, so popping
        // plays exactly the push animation.
        IEnumerator coroutine = PushIn(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override IEnumerator PopOut(IUIState state, params object[] messages)
    {
        IEnumerator coroutine = PushOut(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    /// <summary>
    /// 调用于root card动画开始后
    /// </summary>
    protected virtual void OnShow(params object[] messages)
    {
		// Dialog states leave the top bar as it is, so a dialog opened over a screen neither shows
		// nor hides it.
		if (WinTopBar.Instance != null && !(this is AbsDialogState))
		{
			if (hasTopBar)
			{
				WinTopBar.Instance.Show();
			}
			else
			{
				WinTopBar.Instance.Close();
			}
        }
    }

	protected virtual void OnClose()
	{
		DoodlePlatform.HideAds();
		DoodlePlatform.HideExitAds();
		DoodlePlatform.HideFeatureview();
	}
	

    #region GetPanel
	public abstract string GoName();

    public GameObject GetPanel()
    {
		// The string from GoName is the pool key; two states returning the same name share one
		// panel.
		return GameObjectPool.Instance.Find(GoName());
    }

    #endregion

    public void print(string str)
    {
        jalriNor.Devs.Logger.D(str);
    }

    public abstract void Reset(IUIState state, params object[] messages);


    protected virtual UIButton InitButton(string path, EventDelegate.Callback callback, GameObjectHelper.BtnType type = GameObjectHelper.BtnType.Normal)
    {
		// The path is relative to the panel, not the scene root.
		Transform t = transform.Find(path);

        if (t != null)
        {
			// Any `UIImageButton` is stripped before the button script of the given type is
			// attached. A path that isn't found returns null instead of throwing.
			t.gameObject.RemoveComponent<UIImageButton>();
			return GameObjectHelper.AddButtonScript(t.gameObject,callback,type);
		}
		return null;
    }

    // Some screens pass a fourth argument, always null; the button is made as with three.
    protected UIButton InitButton(string path, EventDelegate.Callback callback, GameObjectHelper.BtnType type, object extra)
    {
        return InitButton(path, callback, type);
    }

    protected virtual bool OnTutorial()
    {
        // Outside the playing scene the main-UI tutorial manager is asked; inside it, the playing
        // one is.
        if (!jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.IsPlayingScene())
        {
            isTriggerTutor = TriggerMainUITutorial();
        }
        else
        {
            isTriggerTutor = TriggerPlayingTutorial();
        }

        return isTriggerTutor;
    }

    protected virtual bool TriggerMainUITutorial()
    {
        return MainUITutorialManager.Instance.TriggerTutor();
    }

    protected virtual bool TriggerPlayingTutorial()
    {
        return PlayingTutorialManager.Instance.TriggerTutor();
    }

    /// <summary>
    /// Empty hook that subclasses override to react once the tutorial check is known.
    /// </summary>
    protected virtual void AfterTutorial(bool isShowTutor)
    {
    }
}
