/*
 * Ties a button click to a rewarded video for this key through the shared UnityAds instance. The
 * video is shown only when the key still has views left and the Android side reports an ad ready.
 */
using UnityEngine;
using jalriNor.Cs;

namespace Platform{
public class UnityAdsAdapter : MonoBehaviour {
	public UISprite btn;
	public UILabel free;
	public UILabel count;
	public UISprite icon;

	public string key = string.Empty;

	public string normalSprite = "btn_unityads";
	public string pressedSprite = "btn_unityads_P";
	// Use this for initialization
	void Start () {
		var click = btn.GetComponent<NGUIClick>();
		// Clearing first leaves OnVideoClick as the only click handler.
		click.ClearListener();
		click.onClick += OnVideoClick;
		OnVideoAds(jalriNor.Cs.Singleton<UnityAds>.Instance);
	}

	private void OnVideoClick(GameObject go, object obj)
	{
		if (jalriNor.Cs.Singleton<UnityAds>.Instance.IsKeyAvailable(key) && UnityAds.IsUnityAdsReady())
		{
			jalriNor.Cs.Singleton<UnityAds>.Instance.ShowUnityAds(key);
		}
	}

		public void OnVideoAds(UnityAds unityAds)
		{
	}
}
}
