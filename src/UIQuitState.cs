/*
 * Exit confirmation dialog with two layouts, one with an exit ad and one without, each holding the
 * same three buttons. Reset picks the no-ad layout when the player is ad-free or offline, and only
 * otherwise asks for exit ads. Yes saves the model and quits, No goes back, and a full-screen view
 * closing while this dialog is current also counts as No.
 */
using UnityEngine;
using jalriNor.Unity;
using jalriNor.UI;

public class UIQuitState : AbsDialogState {
    private Transform ad;

    private Transform noAd;

    /// <summary>
    /// Always reports the loading state as the previous one, whichever state opened the dialog.
    /// </summary>
    public override jalriNor.UI.IUIState LastState {
        get {
            return SingletonScript<MainUIManager>.Instance.GetState(MainUIManager.UI_LOADING);
        }
    }

    public UIQuitState(string key, bool hasTopBar)
        : base(key, hasTopBar) {
        ad = transform.Find("quit_exit_with_ad");
        noAd = transform.Find("quit_exit_no_ad");
        InitButton("quit_exit_with_ad/quit_exit_more_gamespanel/quit_exit_more_gamesbutton", new EventDelegate.Callback(BtnMoreGames), GameObjectHelper.BtnType.Normal, null);
        InitButton("quit_exit_with_ad/quit_nopanel/quit_nobutton", new EventDelegate.Callback(BtnNo), GameObjectHelper.BtnType.Back, null);
        InitButton("quit_exit_with_ad/quit_yespanel/quit_yesbutton", new EventDelegate.Callback(BtnYes), GameObjectHelper.BtnType.Normal, null);
        InitButton("quit_exit_no_ad/quit_exit_more_gamespanel/quit_exit_more_gamesbutton", new EventDelegate.Callback(BtnMoreGames), GameObjectHelper.BtnType.Normal, null);
        InitButton("quit_exit_no_ad/quit_nopanel/quit_nobutton", new EventDelegate.Callback(BtnNo), GameObjectHelper.BtnType.Back, null);
        InitButton("quit_exit_no_ad/quit_yespanel/quit_yesbutton", new EventDelegate.Callback(BtnYes), GameObjectHelper.BtnType.Normal, null);
        // Subscribes to UnityHandler's full-screen-closed event; OnDestroy removes the same
        // callback.
        EventDelegate.Add(UnityHandler.Instance.onFullScreenClosed, new EventDelegate.Callback(OnFullScreenClosed));
    }

    private void OnFullScreenClosed() {
        // Acts only while this dialog is the current state, so the event is ignored while other
        // screens are showing.
        if (SingletonScript<MainUIManager>.Instance.CurrentState == this) {
            BtnNo();
        }
    }

    private void OnDestroy() {
        EventDelegate.Remove(UnityHandler.Instance.onFullScreenClosed, new EventDelegate.Callback(OnFullScreenClosed));
    }

    /// <summary>
    /// Saves the model and calls FlushNotify before Application.Quit, so the data is written before
    /// the app exits.
    /// </summary>
    private void BtnYes() {
        SingletonScript<BFController>.Instance.model.flush();
        DoodlePlatform.FlushNotify();
        Application.Quit();
    }

    private void BtnMoreGames() {
        DoodlePlatform.MoreGames();
    }

    private void BtnNo() {
        SingletonScript<MainUIManager>.Instance.Last(null, new object[0]);
    }

    public override void Prepare() {
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(jalriNor.UI.IUIState state, params object[] messages) {
        // For example, an ad-free player who is online still gets the no-ad layout, while a player
        // without ad-free status who is online gets the ad layout and ShowExitAds.
        bool isNoAdLayout = BFModel.IsAdFree || !DoodlePlatform.IsNetworkOk();
        ad.gameObject.SetActiveRecursively(!isNoAdLayout);
        if (!isNoAdLayout) {
            DoodlePlatform.ShowExitAds();
        }
        noAd.gameObject.SetActiveRecursively(isNoAdLayout);
    }
}
