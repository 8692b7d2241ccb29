/*
 * Base for full-panel UI states that stay in place beneath dialogs. Push and pop toggle the pooled
 * object named by the key only when the state passed in is not an AbsDialogState. The reset, show,
 * tutorial and close hooks always run.
 */
using System.Collections;
using jalriNor.UI;
using UnityEngine;

public abstract class AbsPanelState : AbsDoodleGameUIState
{ 
	protected AbsPanelState(string key, bool hasTopBar):base(key, hasTopBar){
	}
	
	/// <summary>
	/// When the other state is a dialog, ShowAll is skipped, so the object's active state is left
	/// as it was.
	/// </summary>
	public override IEnumerator PushIn(IUIState state, params object[] messages){
        if (state is AbsDialogState)
        {
            
        }
        else
        {
            ShowAll();
        }

        Reset(state, messages);
        OnShow(messages);

        bool isShowTutorial = OnTutorial();
        AfterTutorial(isShowTutorial);

        yield return null;
	}

    /// <summary>
    /// This is virtual so subclasses can change what becomes visible on push.
    /// </summary>
    protected virtual void ShowAll()
    {
        GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
    }
	
	
	public override IEnumerator PushOut(IUIState state, params object[] messages){
        if (state is AbsDialogState)
        {

        }
        else
        {
            GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
        }

        OnClose();
        yield return null;
	}
	
	public override string GoName(){
		return Key();
	}
}
