/*
 * Counts rewarded video views per key in PlayerPrefs and forwards show and readiness requests to
 * methods on the current Unity activity. ShowUnityAds(key) records lastKey, and when the finish
 * callback arrives that key is rewarded and its stored count is raised by one.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Cs;

namespace Platform {
public class UnityAds  : Singleton<UnityAds>{
	public const string TYPE_GOLD = "TYPE_GOLD";
	public const string TYPE_ENERGY= "TYPE_ENERGY";
	public const string TYPE_DOUBLE= "TYPE_DOUBLE";
	/// <summary>
	/// A maximum equal to this value means the key has no view limit.
	/// </summary>
	public static int UNLIMIT = -1;
	private static Dictionary<string, int> ln;

	public string lastKey = string.Empty;
		public static void ShowUnityAds(){
			if (AndroidManager.IS_USE_ANDROID) {
				try{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject context = up.GetStatic<AndroidJavaObject> ("currentActivity");
			context.Call("showUnityAds");
				}catch(System.Exception e){
					jalriNor.Devs.Logger.D(e);
				}
			}
		}
		
		/// <summary>
		/// Returns false when not on Android or when the Java call throws.
		/// </summary>
		public static bool IsUnityAdsReady(){
			if (AndroidManager.IS_USE_ANDROID) {
				try{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject context = up.GetStatic<AndroidJavaObject> ("currentActivity");
			return context.Call<bool>("isUnityAdsReady");
				}catch(System.Exception e){
					jalriNor.Devs.Logger.D(e);
				}
			}
			return false;
		}
		
		public virtual void ShowUnityAds(string key)
		{
			lastKey = key;
			ShowUnityAds();
		}
		
		public virtual void UnityAdsError(string str){
		}
		
		/// <summary>
		/// Does nothing unless a keyed show set lastKey first.
		/// </summary>
		public virtual void UnityAdsFinish(string str){
			if(!string.IsNullOrEmpty(lastKey))
			{
				Reward(lastKey);
				SetCurrentCount(lastKey, GetCurrentCount(lastKey) + 1);
			}
		}
		
		public virtual void UnityAdsReady(string str){
		}
		
		public virtual void UnityAdsStart(string str){			
		}

		public bool IsKeyAvailable(string key)
		{
			// With a maximum of 3 and a count of 3 this returns false; with a maximum of -1 it
			// always returns true.
			if(GetMaxCount(key) > GetCurrentCount(key) || GetMaxCount(key) == UnityAds.UNLIMIT)
			{
				return true;
			}
			return false;
		}

		public int GetCurrentCount(string key)
		{
			// PlayerPrefs returns 0 for a key that was never stored, so new keys start at zero.
			return PlayerPrefs.GetInt(key);
		}

		public void SetCurrentCount(string key, int count)
		{
			PlayerPrefs.SetInt(key, count);
		}

	public void Reward(string key)
	{
		switch (key) {
		case TYPE_GOLD:
			break;
		case TYPE_ENERGY:
			break;
		case TYPE_DOUBLE:
			
			break;
		}
	}
	
	public int GetMaxCount(string key)
		{
		// Every key is unlimited, so IsKeyAvailable returns true for any key.
		return UnityAds.UNLIMIT;
		}
		
		public void Reset()
		{
		SetCurrentCount(TYPE_GOLD, 0);
		SetCurrentCount(TYPE_ENERGY, 0);
		SetCurrentCount(TYPE_DOUBLE, 0);
	}
}
}
