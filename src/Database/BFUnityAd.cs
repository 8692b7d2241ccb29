/*
 * Tracks rewarded video ads. ShowUnityAd records which reward a view is for and counts the day's
 * views, and ClaimedReward later grants that stored reward through BFController and clears it. The
 * pending type, the daily view count and the claim times live in PlayerPrefs, with times kept as
 * UTC seconds in strings. Daily limits compare a stored stamp with DoodlePlatform's synced server
 * time by local day, using TimeHelper.IsTheSameLocalDay.
 */
using UnityEngine;
using Database;
using System.Collections.Generic;
using jalriNor.Cs;
using jalriNor.Unity;

namespace Database {
	public class BFUnityAd {
        public const string TYPE_ENERGY = "TYPE_ENERGY";
		public const string TYPE_BUCK = "TYPE_BUCK";
		public const string TYPE_GOLD = "TYPE_GOLD";

		private const string KEY_LAST_VIDEO_REWARD_TYPE = "KEY_LAST_VIDEO_REWARD_TYPE";

		private const string KEY_LAST_GOLD_VIDEO_REWARD_TIME_STAMP = "KEY_LAST_GOLD_VIDEO_REWARD_TIME_STAMP";
		private const string KEY_LAST_ENERGY_VIDEO_REWARD_TIME_STAMP = "KEY_LAST_ENERGY_VIDEO_REWARD_TIME_STAMP";
		private const string KEY_NUM_TODAY_WATCH_VIDEO_AD = "KEY_NUM_TODAY_WATCH_VIDEO_AD";
		private const string KEY_LAST_WATCH_TIME_TAMP = "KEY_LAST_WATCH_TIME_TAMP";

        public static long LastWatchTimeStampUtcSec {
			get {
				return long.Parse (PlayerPrefs.GetString (KEY_LAST_WATCH_TIME_TAMP, "0"));
			}

			set {
				PlayerPrefs.SetString (KEY_LAST_WATCH_TIME_TAMP, value.ToString());
			}
		}

		public static int NumTodayWatchAd {
			get {
				return PlayerPrefs.GetInt (KEY_NUM_TODAY_WATCH_VIDEO_AD, 0);
			}

			set {
				PlayerPrefs.SetInt (KEY_NUM_TODAY_WATCH_VIDEO_AD, value);
			}
		}

		public static string LastRewardType {
			get {
				return PlayerPrefs.GetString (KEY_LAST_VIDEO_REWARD_TYPE);
			}
			set {
				PlayerPrefs.SetString (KEY_LAST_VIDEO_REWARD_TYPE, value);
			}
		}

		public static long LastGoldClaimTimeUtcSec
		{
			get { 
				return long.Parse (PlayerPrefs.GetString (KEY_LAST_GOLD_VIDEO_REWARD_TIME_STAMP,"0"));
			}
			set { 
				PlayerPrefs.SetString (KEY_LAST_GOLD_VIDEO_REWARD_TIME_STAMP, value.ToString());
			}
		}

		public static long LastEnergyClaimTimeUtcSec
		{
			get { 
				return long.Parse (PlayerPrefs.GetString (KEY_LAST_ENERGY_VIDEO_REWARD_TIME_STAMP,"0"));
			}
			set { 
				PlayerPrefs.SetString (KEY_LAST_ENERGY_VIDEO_REWARD_TIME_STAMP, value.ToString());
			}
		}

        private static Dictionary<string, int> AdColonyState;

        public BFUnityAd() {
			// Creating an instance clears any pending reward type, so a reward left unclaimed
			// before then is dropped.
			LastRewardType = string.Empty;
		}

        public void NewUser(){
			NumTodayWatchAd = 0;
			LastWatchTimeStampUtcSec = 0;
		}

		// 今天已经领取了奖励并且当天的金币已经分发，显示的是buck，否则显示的都是金币
		public string GetTodayGoldOrBuck()
		{ 
			// Example: if gold was claimed earlier on the same local day, this returns TYPE_BUCK.
			// If the last gold claim falls on another day, it returns TYPE_GOLD.
			if (TimeHelper.IsTheSameLocalDay (LastGoldClaimTimeUtcSec, DoodlePlatform.GetSynServerTimeSec ())) {
				return TYPE_BUCK;
			} else {
				return TYPE_GOLD;
			}
		}

		public bool CanWatchEnergyAd() {
			// Only energy claims update this stamp, so watching other ad types does not block the
			// energy ad.
			return !TimeHelper.IsTheSameLocalDay (LastEnergyClaimTimeUtcSec, DoodlePlatform.GetSynServerTimeSec ());
		}

		public void ShowUnityAd(string type) {
			// The type is persisted so that ClaimedReward, which is called separately, knows what
			// to grant.
			LastRewardType = type;

			long timeNow = DoodlePlatform.GetSynServerTimeSec ();

			// Example: the third view of a day raises the count from 2 to 3, while the first view
			// on a new local day resets it to 1. The stamp is then updated so the next comparison
			// measures from this view.
			if(TimeHelper.IsTheSameLocalDay(LastWatchTimeStampUtcSec, timeNow)) {
				NumTodayWatchAd++;
			} else {
				NumTodayWatchAd = 1;
			}
			LastWatchTimeStampUtcSec = timeNow;
			Singleton<FlurryLogger>.Instance.WatchVideoAD (type, NumTodayWatchAd.ToString());
		}

		public void ClaimedReward() {
			BFController bfController = SingletonScript<BFController>.Instance;
			// Only gold and energy claims record a claim time, which GetTodayGoldOrBuck and
			// CanWatchEnergyAd compare against. An empty or unknown type matches no case and
			// grants nothing.
			switch (LastRewardType) 
			{
				case TYPE_BUCK:
					bfController.ChangeCash (100, string.Empty);
					SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_get_buck);
					break;
				case TYPE_GOLD:
					bfController.ChangeGold (1, null, string.Empty);
					LastGoldClaimTimeUtcSec = DoodlePlatform.GetSynServerTimeSec ();
					SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.fx_get_gold);
					break;
				case TYPE_ENERGY:
					bfController.model.Energy += 5;
					LastEnergyClaimTimeUtcSec = DoodlePlatform.GetSynServerTimeSec ();
					SingletonMonoBehaviour<SoundManager>.Instance.Play ("fx_energy_refill");
					if (SingletonMonoBehaviour<UIEffectManager>.Instance != null) {
						SingletonMonoBehaviour<UIEffectManager>.Instance.ChangeEnergy (5);
					}
					break;
			}
			// Clearing the type after granting means a repeated call with no new ShowUnityAd
			// grants nothing.
			LastRewardType = string.Empty;
		}

	}
}
