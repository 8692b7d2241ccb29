/*
 * Base for dialog UI states. Pushing one activates the pooled object found by its key, runs the
 * reset, show and tutorial hooks in order, and plays a quick scale-up tween on the panel. Popping
 * deactivates that object and calls OnClose. The panel is looked up once in the constructor, so
 * the tween needs a UIPanel on this transform.
 */
using System.Collections;
using UnityEngine;

public abstract class AbsDialogState : AbsDoodleGameUIState {
	
	protected AbsDialogState(string key, bool hasTopBar):base(key, hasTopBar){
        panel = transform.GetComponent<UIPanel>();
        panelStretch = transform.GetComponent<UIStretch>();
	}
	
	private UIPanel panel;
	private UIStretch panelStretch;
    
	/// <summary>
	/// Reset runs before OnShow, and AfterTutorial receives whatever OnTutorial returned.
	/// </summary>
	public override IEnumerator PushIn(jalriNor.UI.IUIState state, params object[] messages){
        GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);

        Reset(state, messages);
        
        OnShow(messages);
		
		bool isShowTutor = OnTutorial();
		
		AfterTutorial( isShowTutor );
		yield return null;
        
	}
	
	public override IEnumerator PushOut(jalriNor.UI.IUIState state, params object[] messages){

        GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);

		OnClose();
		yield return null;
	}
	
	public override string GoName(){
		return Key();
	}

    protected override void OnShow(params object[] messages)
    {
        base.OnShow(messages);

        // The tween is reused if it already exists. Setting tweenFactor to 0 and calling
        // ResetToBeginning restart it at 0.3 scale on every open, so it grows to full size over
        // 0.15 seconds.
        TweenScale tween = NGUITools.AddMissingComponent<TweenScale>(panel.gameObject);
        tween.from = new Vector3(0.3f, 0.3f, 1f);
        tween.to = Vector3.one;
        tween.style = UITweener.Style.Once;
        tween.duration = 0.15f;
        tween.animationCurve = global::PrefabSingleton<GlobalConfig>.Instance.windownOpenAnimationCurve;
        tween.tweenFactor = 0;
        tween.ResetToBeginning();
        tween.enabled = true;
        tween.Play();
        
    }
}
