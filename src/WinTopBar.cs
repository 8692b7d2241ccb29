/*
 * Runs the shared top bar that shows cash, gold and energy and routes its buttons to the shop,
 * energy and back actions. Awake stores the single instance, caches the labels and wires the
 * buttons, skipping any button path that is absent. Each handler checks canPress and sends its
 * request to PlayingUIManager or MainUIManager, depending on whether the playing scene is loaded.
 * Show refreshes the labels and, when the optional video ad group exists, subscribes to ad-ready
 * events that Close removes again.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

public class WinTopBar : SdWindow
{
    const string strBack = "levelmode_topbar/gems_topbar_backpanel/gems_topbar_backbutton";
    const string strBtnCash = "levelmode_topbar/gems_bucksbar/gems_bucks_back";
    const string strBtnGold = "levelmode_topbar/gems_gemsbar/gems_bucks_back";
    const string strBtnEnergy = "levelmode_topbar/gems_stbar/gems_bucks_back";

    const string strNumCash =           "levelmode_topbar/gems_bucksbar/gems_bucks_num";
    const string strNumGold =           "levelmode_topbar/gems_gemsbar/gems_num";
    const string strNumEnergy =         "levelmode_topbar/gems_stbar/gems_st_num";
    
    const string strIconEnergyPlus =    "levelmode_topbar/gems_stbar/gems_topbar_plus";

    private static WinTopBar instance;
    /// <summary>
    /// When set to false, the next Show skips Refresh once and sets the flag back to true.
    /// </summary>
    public static bool isNextTimeRefresh = true;
    public static WinTopBar Instance {
        get { return instance; }
    }


    UILabel lbNumCash = null;
    UILabel lbNumGold = null;
    UILabel lbNumEnergy = null;

    GameObject iconEnergyPlus = null;

    Transform gpVideoAd = null;

    UISprite iconAddNum100 = null;
    UISprite iconAddNum1 = null;
    UISprite iconCurrency = null;
    UIButton videoButton = null;

    [HideInInspector]
    public bool canPress = true;


    public override void Awake()
    {
        instance = this;
        base.Awake();


        gpVideoAd = transform.Find("levelmode_topbar/gp_video_ad");
        if (gpVideoAd != null) {
            iconAddNum100 = gpVideoAd.transform.FindComponent<UISprite>("icon_add");
            iconAddNum1 = gpVideoAd.transform.FindComponent<UISprite>("icon_add_1");
            iconCurrency = gpVideoAd.transform.FindComponent<UISprite>("icon_buck");

            TweenHelper.AddStretchScaleTween(iconCurrency.gameObject, 1f, 1.2f, 1f);
            TweenHelper.AddStretchScaleTween(iconAddNum1.gameObject, 1f, 1.2f, 1f);
            TweenHelper.AddStretchScaleTween(iconAddNum100.gameObject, 1f, 1.2f, 1f);
        }
        
        // Unlike the buttons, these elements are looked up without a null check, so their paths
        // must exist.
        iconEnergyPlus = transform.Find(strIconEnergyPlus).gameObject;

        lbNumCash = transform.Find(strNumCash).GetComponent<UILabel>();
        lbNumGold = transform.Find(strNumGold).GetComponent<UILabel>();
        lbNumEnergy = transform.Find(strNumEnergy).GetComponent<UILabel>();

        InitButton(strBack, BtnBack, GameObjectHelper.BtnType.Back);
        InitButton(strBtnCash, BtnCash, GameObjectHelper.BtnType.Normal);
        InitButton(strBtnGold, BtnGold, GameObjectHelper.BtnType.Normal);
        InitButton(strBtnEnergy, PressEnergy, GameObjectHelper.BtnType.Normal);

        if (gpVideoAd != null) {
            videoButton = InitButton("levelmode_topbar/gp_video_ad", BtnVideoAd, GameObjectHelper.BtnType.Normal);
        }
    }

    void BtnVideoAd() {
        if (!canPress) return;

        if (DoodlePlatform.IsVideoAdsReady())
        {
            Database.BFUnityAd ad = SingletonScript<BFController>.Instance.model.UnityAd;
			// Passes today's gold-or-buck reward type to the ad model, then asks the platform to
			// play the video.
			ad.ShowUnityAd(ad.GetTodayGoldOrBuck());
            
            DoodlePlatform.ShowVideoAds();
        }
        else
        {
            DoodlePlatform.ShowToast("No video clips available! Please try it later.");
        }
    }

    /// <summary>
    /// Returns the added button, or null when the path is missing, so absent buttons are skipped
    /// silently.
    /// </summary>
    UIButton InitButton(string path, EventDelegate.Callback callback, GameObjectHelper.BtnType type = GameObjectHelper.BtnType.Normal) {
        Transform tran = transform.Find(path);

        if (tran != null) {
            return GameObjectHelper.AddButtonScript(tran.gameObject, callback, type);
        }

        return null;
    }


    private void BtnBack()
    {
        if (!canPress) return;
        // Back goes to the previous panel of whichever UI manager owns the current scene.
        if (Singleton<SceneManager>.Instance.IsPlayingScene()) {
            SingletonScript<PlayingUIManager>.Instance.Last();
        }
        else {
            SingletonScript<MainUIManager>.Instance.Last();
        }
    }

    private void BtnCash()
    {
        if (!canPress) return;
        if (Singleton<SceneManager>.Instance.IsPlayingScene()) {
            // The cash message makes UICurrencyState.Reset open the cash view; BtnGold passes gold
            // for the gold view.
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_CURRENCY, "cash");
        }
        else {
            SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_CURRENCY, "cash");
        }
    }

    private void BtnGold()
    {
        if (!canPress) return;
        if (Singleton<SceneManager>.Instance.IsPlayingScene()) {
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_CURRENCY, "gold");
        }
        else {
            SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_CURRENCY, "gold");
        }
    }

    private void PressEnergy()
    {
        if (!canPress) return;
        // When energy is already full, the press does nothing.
        if (!SingletonScript<BFController>.Instance.model.IsEnergyFull()) {
            if (Singleton<SceneManager>.Instance.IsPlayingScene()) 
            {
                SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_ENERGY);
            }
            else {
                SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_ENERGY);
            }
        }
    }


    public override void Show()
    {
        base.Show();

        if (isNextTimeRefresh)
        {
            Refresh();
        }
        else
        {
            isNextTimeRefresh = true;
        }


        if (gpVideoAd != null) {
            // The group shows only on platforms that support video ads. SetUnityAdReady runs at
            // once, so the group's look matches the current ad state before any ready event
            // arrives.
            gpVideoAd.gameObject.SetActiveRecursively(DoodlePlatform.isSupportVideoAd());

            SetUnityAdReady();
            // Each Show adds one subscription and each Close removes one, so the handler count
            // stays at one only while Show and Close alternate.
            UnityHandler.Instance.onVideoAdReady += SetUnityAdReady;
        }
    }


    public override void Close()
    {
        base.Close();

        if (gpVideoAd != null) {
            UnityHandler.Instance.onVideoAdReady -= SetUnityAdReady;
        }
    }


    void SetUnityAdReady() {
        if (gpVideoAd != null && DoodlePlatform.isSupportVideoAd()) {

            // Gray signals that no video is ready; the button colours below follow the same test.
            GameObjectHelper.SetColor(gpVideoAd.gameObject, DoodlePlatform.IsVideoAdsReady() ? Color.white : Color.gray);

            if (videoButton != null) {

                if (DoodlePlatform.IsVideoAdsReady()) {
                    // Colours are written as 0 to 255 components divided by 255 to get Unity's 0
                    // to 1 range.
                    videoButton.hover = new Color(225 / 255f, 200 / 255f, 150 / 255f, 255 / 255f);
                    videoButton.defaultColor = Color.white;
                    videoButton.disabledColor = Color.grey;
                    videoButton.pressed = new Color(183 / 255f, 163 / 255f, 123 / 255f, 255 / 255f);
                }
                else {
                    // The chained assignment sets all four button colours to gray, so the button
                    // gives no visual feedback while no ad is ready.
                    videoButton.disabledColor = videoButton.pressed = videoButton.defaultColor = videoButton.hover = Color.gray;
                }
            }

            string key = SingletonScript<BFController>.Instance.model.UnityAd.GetTodayGoldOrBuck();
            // The reward type picks the icons: TYPE_BUCK shows icon_add with the bucks sprite, and
            // any other value shows icon_add_1 with the gems sprite.
            if (key == "TYPE_BUCK") {
                iconAddNum100.gameObject.active = true;
                iconAddNum1.gameObject.active = false;

                iconCurrency.spriteName = "bucks_icon_s";
            }
            else {
                iconAddNum100.gameObject.active = false;
                iconAddNum1.gameObject.active = true;

                iconCurrency.spriteName = "gems_icon_s";
            }
        }
    }


    public void Refresh()
    {
        if (lbNumCash != null)
            lbNumCash.text = BFModel.Cash.ToString();
        if (lbNumGold != null)
            lbNumGold.text = BFModel.Gold.ToString();
        if (lbNumEnergy != null)
            lbNumEnergy.text = SingletonScript<BFController>.Instance.model.Energy + "/" + SingletonScript<PMConfigReader>.Instance.exGlobal.NumFullEnergy;

        if (iconEnergyPlus != null) {
            // The plus icon appears only while energy is below full, matching PressEnergy, which
            // ignores presses at full energy.
            iconEnergyPlus.active = !SingletonScript<BFController>.Instance.model.IsEnergyFull();
        }
    }
}
