using jalriNor.Unity;
using jalriNor.UI;
using UnityEngine;

/*
 * How to use:
 * 1. Extends this script in your scene
 * 2. Override OnHandleAction
 * 
*/
public class UIHandler : MonoBehaviour 
{
	// Use this for initialization
	public void Start () 
	{
		// Register the Observer (call back) here
		SingletonScript<UIActionHandler>.Instance.onHandleAction += this.OnHandleAction;
	}

	public void OnDestroy ()
	{
		SingletonScript<UIActionHandler>.Instance.onHandleAction -= this.OnHandleAction;
	}
	
    // Override to your logic
    public virtual bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
    {
        return true;
    }

    /// <summary>
    /// Loads the given level asynchronously, through the scene named "Loading".
    /// </summary>
    public static void loadLevel(string levelName)
    {
        jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.LoadLevelAsync(levelName, "Loading");
    }

    private static void loadFast()
    {
        // Random.Range with int arguments excludes the maximum, so the suffix is 1 to 7.
        loadLevel("Fast" + Random.Range(1, 8));
    }
}
