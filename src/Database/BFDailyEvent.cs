/*
 * Keeps the daily event's state in PlayerPrefs: the last claim time, the last refresh time, and
 * which of three reward types is current. RefreshEvent advances the reward type at most once per
 * UTC day of synced server time. IsTodayCompleted and ClaimReward track whether today's reward was
 * taken. ResetData starts a player over with a random type.
 */
using UnityEngine;

namespace Database
{
    public class BFDailyEvent
    {
        static readonly string KEY_DAILY_EVENT_LAST_CLAIM = "KEY_DAILY_EVENT_LAST_CLAIM";
        static readonly string KEY_DAILY_EVENT_LAST_REFRESH = "KEY_DAILY_EVENT_LAST_REFRESH";
        static readonly string KEY_DAILY_EVENT_REWARD_TYPE = "KEY_DAILY_EVENT_REWARD_TYPE";

        /// <summary>
        /// Stored as a decimal string because PlayerPrefs holds no long; a missing key reads as 0.
        /// </summary>
        public static long LastClaimTimeUtcSec
        {
            get
            {
                return long.Parse(PlayerPrefs.GetString(KEY_DAILY_EVENT_LAST_CLAIM, "0"));
            }
            set
            {
                PlayerPrefs.SetString(KEY_DAILY_EVENT_LAST_CLAIM, value.ToString());
            }
        }

        public static long LastRefreshTimeUtcSec
        {
            get
            {
                return long.Parse(PlayerPrefs.GetString(KEY_DAILY_EVENT_LAST_REFRESH, "0"));
            }
            set
            {
                PlayerPrefs.SetString(KEY_DAILY_EVENT_LAST_REFRESH, value.ToString());
            }
        }

        public static int CurrentRewardType
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_DAILY_EVENT_REWARD_TYPE, 0);
            }
            set
            {
                PlayerPrefs.SetInt(KEY_DAILY_EVENT_REWARD_TYPE, value);
            }
        }

        public static int CurrentRewardNum
        {
            get
            {
                return GetRewardNum(CurrentRewardType);
                
            }
        }

        public static int NextRewardType
        {
            get
            {
                // Cycles through the three types, so type 2 is followed by (2 + 1) % 3 = 0.
                return (CurrentRewardType + 1) % 3;
            }
        }

        public static int NextRewardNum
        {
            get
            {
                return GetRewardNum(NextRewardType);
            }
        }

        static int GetRewardNum(int type)
        {
            if (type == (int)EventRewardType.CASH)
            {
                return 1000;
            }
            else if (type == (int)EventRewardType.GOLD)
            {
                return 10;
            }
            else if (type == (int)EventRewardType.ENERGY)
            {
                return 15;
            }
            // Any type outside the three known enum values yields 0.
            return 0;
        }

        public static bool IsTodayCompleted()
        {
            return TimeHelper.IsTheSameUtcDay(LastClaimTimeUtcSec, DoodlePlatform.GetSynServerTimeSec());

        }

        public static void ClaimReward()
        {
            LastClaimTimeUtcSec = DoodlePlatform.GetSynServerTimeSec();
        }

        public static bool RefreshEvent()
        {
            // Without synced server time nothing is changed, so the reward type stays as it is
            // until time is synced.
            if (!DoodlePlatform.IsSynServerTime())
            {
                return false;
            }
            // already refreshed
            if (TimeHelper.IsTheSameUtcDay(LastRefreshTimeUtcSec, DoodlePlatform.GetSynServerTimeSec()))
            {
                return false;
            }

            // The type is advanced before the time is stamped, so a second call on the same UTC
            // day returns false. After ResetData the stored refresh time is 0, so the first synced
            // call advances from the random starting type.
            CurrentRewardType = NextRewardType;
            LastRefreshTimeUtcSec = DoodlePlatform.GetSynServerTimeSec();
            jalriNor.Devs.Logger.D("do refresh daily Event");
            return true;
        }

        public void NewUser()
        {
            ResetData();
        }

        public static void ResetData()
        {
            LastClaimTimeUtcSec = 0;
            LastRefreshTimeUtcSec = 0;
            CurrentRewardType = UnityEngine.Random.Range(0, 3);
        }
    }
}
