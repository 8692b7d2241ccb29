/*
 * Drives an aim-cross sprite's width and height with a pair of NGUI tweens whose bounds are the
 * sprite's starting size scaled by the current gun's min and max enlarge factors. Fire starts a
 * fast ping-pong grow from about the current size. StopFire plays a single shrink back to the
 * minimum, and SnapValue resets the start point to the minimum. GetCurrentEnlarge reports where
 * the tweened width sits between those bounds.
 */
using UnityEngine;

public class AimCrossEffect : SingletonMonoBehaviour<AimCrossEffect> {

    TweenWidth tweenWidth;
    TweenHeight tweenHeight;

    UISprite uiSprite;
    UIStretch uiStretch;

    /// <summary>
    /// Sprite size captured in Awake before any tween changes it; every min and max bound is a
    /// multiple of it.
    /// </summary>
    int originWidth;
    int originHeight;

    float originFactor;

    /// <summary>
    /// Bounds read the current gun's parameters on every access, so they follow gun switches
    /// without recomputation.
    /// </summary>
    int MinWidth {
        get {
            return (int) (originWidth * PlayerDecor.Instance.CurrentGunParm.aimCrossMinEnlargeFactor);
        }
    }

    int MinHeight {
        get {
            return (int) (originHeight * PlayerDecor.Instance.CurrentGunParm.aimCrossMinEnlargeFactor);
        }
    }

    int MaxWidth {
        get {
            return (int) (originWidth * PlayerDecor.Instance.CurrentGunParm.aimCrossMaxEnlargeFactor);
        }
    }

    int MaxHeight {
        get {
            return (int) (originHeight * PlayerDecor.Instance.CurrentGunParm.aimCrossMaxEnlargeFactor);
        }
    }

    protected override void Awake() {
        base.Awake();

        _instance = this;

        uiSprite = GetComponent<UISprite>();
        uiStretch = GetComponent<UIStretch>();

        tweenWidth = NGUITools.AddMissingComponent<TweenWidth>(gameObject);
        tweenWidth.active = true;
        //default off
        tweenWidth.enabled = false;

        tweenHeight = NGUITools.AddMissingComponent<TweenHeight>(gameObject);
        tweenHeight.active = true;
        //default off
        tweenHeight.enabled = false;

        originWidth = uiSprite.width;
        originHeight = uiSprite.height;

        SetStyleType(UITweener.Style.PingPong);
        tweenWidth.duration = 0.05f;
        tweenHeight.duration = 0.05f;
    }

    public void LoadFinished() {
        SnapValue();
    }

    void Start() {
    }

    public void SetMinScale(float value) {
    }

    public void SnapValue() {
        tweenWidth.from = MinWidth;
        tweenHeight.from = MinHeight;

        tweenWidth.ResetToBeginning();
        tweenHeight.ResetToBeginning();
    }

    public void Fire() {
        // Restarts a little below the current size, never under the minimum; e.g. origin 100, min
        // factor 1, max 2, step 1.2, current value 150: from = max(100, 135) = 135, which is not
        // above 180, so to = min(162, 200) = 162.
        tweenWidth.from = (int) Mathf.Max(MinWidth, tweenWidth.value * 0.9f);
        tweenHeight.from = (int) Mathf.Max(MinHeight, tweenHeight.value * 0.9f);

        // Caps the start at 90% of the maximum so each shot still has room to grow; both axes are
        // capped together when either exceeds the cap.
        if (tweenWidth.from > MaxWidth * 0.9f || tweenHeight.from > MaxHeight * 0.9f) {
            tweenWidth.from = (int) (MaxWidth * 0.9f);
            tweenHeight.from = (int) (MaxHeight * 0.9f);
        }
        
        var factor = PlayerDecor.Instance.CurrentGunParm.aimCrossEnlargeOneStep;
        tweenWidth.to = (int) Mathf.Min(tweenWidth.from * factor, MaxWidth);
        tweenHeight.to = (int) Mathf.Min(tweenHeight.from * factor, MaxHeight);

        // Each leg of the ping-pong lasts half the gun's FireSpeed.
        SetDuration(PlayerDecor.Instance.CurrentGunParm.FireSpeed * 0.5f);
        SetStyleType(UITweener.Style.PingPong);
        
        // Setting value and zeroing tweenFactor alongside ResetToBeginning makes the cross jump to
        // the new from size at once instead of continuing the previous animation.
        tweenWidth.value = tweenWidth.from;
        tweenHeight.value = tweenHeight.from;

        tweenWidth.ResetToBeginning();
        tweenHeight.ResetToBeginning();

        tweenWidth.tweenFactor = 0;
        tweenHeight.tweenFactor = 0;


        tweenWidth.enabled = true;
        tweenHeight.enabled = true;
    }

    void Update() {
    }

    //获得当前膨胀程度
    //由tweenWidth决定
    public float GetCurrentEnlarge() {
        // Gives 0 at the minimum width and 1 at the maximum, based on the tween's from, to and
        // factor rather than the sprite's drawn width.
        return (CalCurrentWidth() - MinWidth) / (MaxWidth - MinWidth);
    }

    //计算当前瞄准仪大小
    float CalCurrentWidth() {
        // Computed linearly from tweenFactor rather than read from the tween's own value.
        return tweenWidth.from + (tweenWidth.to - tweenWidth.from) * tweenWidth.tweenFactor;
    }

    public void StopFire() {
        tweenWidth.from = Mathf.Max(tweenWidth.value, MinWidth);
        tweenWidth.to = MinWidth;
        tweenHeight.from = Mathf.Max(tweenHeight.value, MinHeight);
        tweenHeight.to = MinHeight;

        // Shrink time is FireSpeed times 7, doubled to 14 for pistols so rapid pistol fire still
        // shows a visible shrink.
        int durationFactor = 7;
        //手枪使用时不断射击，shrink过快，人眼感知不强烈；依据db中FireSpeed*7 = 开火frame部队大小缩小回归的时间
        if(PlayerDecor.Instance.GunType == PlayerDecor.EquipGunType.Pistol) {
            durationFactor *= 2;
        }

        SetDuration(PlayerDecor.Instance.CurrentGunParm.FireSpeed * durationFactor);
        // Once style so the cross settles at the minimum instead of bouncing back.
        SetStyleType(UITweener.Style.Once);
        
        tweenWidth.value = tweenWidth.from;
        tweenHeight.value = tweenHeight.from;

        tweenWidth.ResetToBeginning();
        tweenHeight.ResetToBeginning();

        tweenWidth.tweenFactor = 0;
        tweenHeight.tweenFactor = 0;


        tweenWidth.enabled = true;
        tweenHeight.enabled = true;
    }

    void SetDuration(float duration) {
        tweenWidth.duration = duration;
        tweenHeight.duration = duration;
    }

    void SetStyleType(UITweener.Style style) {
        tweenWidth.style = style;
        tweenHeight.style = style;
    }

    public void SetLockable(bool isLock) {
        uiSprite.color = Color.white;
    }
}
