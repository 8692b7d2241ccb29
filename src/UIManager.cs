/*
 * In-game HUD singleton. It switches between a cross and a circle aim marker and keeps the circle
 * on the gun's aim point each frame once loading finishes. It also formats the remaining time and
 * turns input on the scene's `UICamera` on or off. It hides the whole UI by zeroing the camera's
 * culling mask. Finally, it spawns pooled floating texts for hits and scores, which
 * `TweenTextPosition` then lifts. Start caches the camera's original mask so `SetVisible` can
 * restore it.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using System;
using jalriNor.Unity.Scenes;

public class UIManager : SingletonMonoBehaviour<UIManager>
{

    /// <summary>
    /// Static, so the value belongs to the class rather than to any one `UIManager` instance.
    /// </summary>
    private static bool isAimCrossFollowCamera = false;

    public static bool IsAimCrossFollowCamera
    {
        get
        {
            return UIManager.isAimCrossFollowCamera;
        }
        set
        {
            UIManager.isAimCrossFollowCamera = value;
        }
    }

    public GameObject aimPointCircle;
    public GameObject aimPointCross;

    public Camera uiCamera;

    public UILabel lbRemainSec;

    /// <summary>
    /// True in cross mode; `Update` moves the circle only while this is false.
    /// </summary>
    bool isNormal;

    /// <summary>
    /// Captured once in Start; `SetVisible(true)` restores this value.
    /// </summary>
    int originCameraCullMask;

    SdUITag[] uiTags;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Tags are collected and both aim markers hidden before the camera mask is read.
        uiTags = GetComponentsInChildren<SdUITag>();
        Init();
        originCameraCullMask = GetComponentInChildren<Camera>().cullingMask;
    }

    void Init()
    {
        HideAim();
        StopLabelScan();
    }

    // Update is called once per frame
    void Update()
    {
        // The circle follows only in circle mode, while it is active, and once play loading has
        // finished.
        if (!isNormal && aimPointCircle.active)
        {
            if (SingletonScript<Game.PlayLoadingHelper>.Instance.IsLoadingFinished)
            {
                // The gun's aim screen position is mapped into UI-camera world space, then nudged
                // 0.02 units down.
                Vector3 pos = uiCamera.ScreenToWorldPoint((Vector3)SingletonMonoBehaviour<PlayerDecor>.Instance.GetGunAimCrossScreenPos());
                pos.y -= 0.02f;
                aimPointCircle.transform.position = pos;
            }
        }
    }

    public Vector3 WorldToScreen(Vector3 position, Camera worldCam)
    {
        // Goes through shared screen coordinates, so a scene object's position becomes a point in
        // UI space.
        return uiCamera.ScreenToWorldPoint(worldCam.WorldToScreenPoint(position));
    }

    public void HideAim()
    {
        aimPointCross.SetActive(false);
        aimPointCircle.SetActive(false);
    }

    public void setAimCross()
    {
        isNormal = true;
        aimPointCircle.SetActive(false);
        aimPointCross.SetActive(true);
    }

    public void setAimCircle()
    {
        isNormal = false;
        aimPointCircle.SetActive(true);
        aimPointCross.SetActive(false);
    }

    public void UpdateRemainTime(double remainSec, bool active)
    {
        // The label is hidden or shown by `active`, but its text is updated either way.
        lbRemainSec.active = active;
        // Seconds are padded to two digits, so 65.9 s shows "1:05".
        lbRemainSec.text = string.Format("{0}:{1:00}", (int)remainSec / 60, (int)remainSec % 60);
    }
    #region attary动画

    public void UpdateLableScan(Transform target, float t, bool isTarget)
    {
        Vector3 tagetPos = target.position;
        tagetPos.y += 2f;
        Vector3 screenPos = WorldToScreen(tagetPos, SingletonMonoBehaviour<GlobalReference>.Instance.camScene);
        screenPos.z = 0f;

        float percentage = t / PrefabSingleton<GlobalConfig>.Instance.enemyIdentifyTime;
        if (t >= PrefabSingleton<GlobalConfig>.Instance.enemyIdentifyTime)
        {
        }
    }

    public void StopLabelScan()
    {
    }
    #endregion

    /// <summary>
    /// 设置ui交互
    /// </summary>
    public static void SetTouchable(bool flag)
    {
        UICamera camera;

        // The scene named "Main" uses `MainUIManager`'s `UICamera`; any other scene uses
        // `PlayingUIManager`'s, which must exist there.
        if (SceneManager.Instance.GetCurrentSceneName() == "Main")
        {
            camera = MainUIManager.Instance.GetComponentInChildren<UICamera>();
        }
        else
        {
            camera = PlayingUIManager.Instance.GetComponentInChildren<UICamera>();
        }

        // All four input sources are switched together, so no input path stays open.
        camera.useController = flag;
        camera.useKeyboard = flag;
        camera.useTouch = flag;
        camera.useMouse = flag;
    }

    /// <summary>
    /// 隐藏/显示UI
    /// </summary>
    public void SetVisible(bool visible)
    {
        Camera uiCamera = GetComponentInChildren<Camera>();

        if (visible)
        {
            uiCamera.cullingMask = originCameraCullMask;
        }
        else
        {
            // A mask of 0 renders no layers, so the UI disappears while its objects and scripts
            // keep running.
            uiCamera.cullingMask = 0;
        }
    }

    public void PopEnemyDamage(Transform target, GlobalConfig.BodyOrgan organ)
    {
        if (organ == GlobalConfig.BodyOrgan.Head)
        {
            // Head hits use their own prefab and keep its built-in text. Body gets "BODY SHOT",
            // and every other organ gets "LEG SHOT".
            GameObject obj = SingletonScript<SdGameObjectPool>.Instance.Obtain("UIText/HeadShot", 2f);
            TweenTextPosition tween = NGUITools.AddMissingComponent<TweenTextPosition>(obj);
            tween.Begin(target);
        }
        else if (organ == GlobalConfig.BodyOrgan.Body)
        {
            PopText(target, "BODY SHOT", Color.yellow);
        }
        else
        {
            PopText(target, "LEG SHOT", Color.yellow);
        }
    }

    public void PopText(Transform target, string strText, Color color)
    {
        GameObject obj = SingletonScript<SdGameObjectPool>.Instance.Obtain("UIText/Text", 2f);
        // The tween component is added only on a pooled object's first use; `Begin` resets its
        // timer on every reuse.
        TweenTextPosition tween = NGUITools.AddMissingComponent<TweenTextPosition>(obj);
        UILabel label = obj.GetComponent<UILabel>();
        label.text = strText;
        label.color = color;
        tween.Begin(target);
    }

    public void PopScore(Transform target, int score, Color color)
    {
        GameObject obj = SingletonScript<SdGameObjectPool>.Instance.Obtain("UIText/TextScore", 2f);
        TweenTextPosition tween = NGUITools.AddMissingComponent<TweenTextPosition>(obj);
        UILabel label = obj.GetComponent<UILabel>();
        label.text = "+" + score;
        label.color = color;

        // Jitter of up to ±1 on x and z and a drop of 1–2 on y keeps repeated scores on one target
        // from stacking exactly.
        Vector3 pos = target.position;
        pos.x += UnityEngine.Random.Range(-1f, 1f);
        pos.y += UnityEngine.Random.Range(-2f, -1f);
        pos.z += UnityEngine.Random.Range(-1f, 1f);
        tween.Begin(pos);
    }

    void OnApplicationFocus(bool hasFocus)
    {
		// Prefs are saved on every focus change, whether focus is gained or lost.
		PlayerPrefs.Save ();
    }
}
