using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;

/// <summary>
/// Receives the phone's answers (UnitySendMessage to "_UnityHandler") and hands them on to the game.
/// </summary>
public class UnityHandler : GlobalSingleton<UnityHandler> {

    public delegate void OnPurchaseSuccess(int id);

    public OnPurchaseSuccess onGoldSuccess;
    public OnPurchaseSuccess onCashSuccess;
    public OnPurchaseSuccess on199GoldSuccess;
    public OnPurchaseSuccess onSpecialOfferSuccess;

    public EventDelegate.Callback onVideoAdReady;

    public List<EventDelegate> onFullScreenClosed = new List<EventDelegate>();

    private bool isSynServerTime;
    private long serverTimeSec;
    private float realtimeAtSyn;

    public bool IsSynServerTime {
        get { return isSynServerTime; }
    }

    /// <summary>
    /// The last server time, moved on by the real time passed since it came.
    /// </summary>
    public long SynServerTimeSec {
        get { return serverTimeSec + (long)(Time.realtimeSinceStartup - realtimeAtSyn); }
    }

    /// <summary>
    /// The phone's answer to DoodlePlatform.GetTime(): UTC seconds.
    /// </summary>
    public void ServerTime(string utcSeconds) {
        serverTimeSec = long.Parse(utcSeconds);
        realtimeAtSyn = Time.realtimeSinceStartup;
        isSynServerTime = true;
        BFModel model = BFController.Instance.model;
        model.SynServerTime();
        model.DailyBonus.UpdateLoginTime(serverTimeSec);
    }

    /// <summary>
    /// Every paid product goes to every listener; each keeps the ids it sells.
    /// </summary>
    public void PurchaseSuccess(string id) {
        int index = int.Parse(id);
        if (onGoldSuccess != null) {
            onGoldSuccess(index);
        }
        if (onCashSuccess != null) {
            onCashSuccess(index);
        }
        if (on199GoldSuccess != null) {
            on199GoldSuccess(index);
        }
        if (onSpecialOfferSuccess != null) {
            onSpecialOfferSuccess(index);
        }
    }

    public void VideoAdReady(string message) {
        if (onVideoAdReady != null) {
            onVideoAdReady();
        }
    }

    /// <summary>
    /// A rewarded video was watched to its end: the menu shows the reward panel, the play scene grants it at once.
    /// </summary>
    public void VideoAdFinished(string message) {
        string rewardType = Database.BFUnityAd.LastRewardType;
        if (string.IsNullOrEmpty(rewardType)) {
            return;
        }
        if (Singleton<SceneManager>.Instance.IsPlayingScene()) {
            BFController.Instance.model.UnityAd.ClaimedReward();
        } else {
            MainUIManager.Instance.Next(MainUIManager.UI_VIDEO_REWARD, rewardType);
        }
    }

    public void FullScreenClosed(string message) {
        EventDelegate.Execute(onFullScreenClosed);
    }
}
