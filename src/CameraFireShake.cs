/*
 * Shakes the camera's local rotation through an NGUI TweenRotation in two cases: recoil while the
 * player fires, and a brief jolt when the player is shot. Fire picks a random angle within one
 * step of the current one and inside a window around the rest angle, and StopFire tweens back to
 * rest at a pace matching that step. BeShoot runs a three-stage coroutine out and back; it is
 * refused while firing, while already jolting and after the mission ends. Fire cuts a running jolt
 * short and restores the angle saved before it. Every tween goes through setTween, which creates
 * the component on first use.
 */
using UnityEngine;
using System.Collections;
using Util;

public class CameraFireShake : SingletonMonoBehaviour<CameraFireShake>
{
    private TweenRotation tweenRotate;
    /// <summary>
    /// Written as 359 rather than -1 so it matches the 0 to 360 range that localEulerAngles
    /// returns, which Fire compares against.
    /// </summary>
    private Vector3 initEulerAngle = new Vector3(359,0,0);

    private bool isFiring = false;
    private bool isShoot = false;

    private Vector3 beforeShootRotation;
    private Vector3[] shootOffset;

    private float beShootTimeFactor = 0.5f;
    private float beShootDuration1 = 0.03f;
    private float beShootDuration2 = 0.27f;
    private float beShootDuration3 = 0.17f;

    protected override void Awake()
    {
        base.Awake();
        // Assigns the singleton instance explicitly after the base Awake.
        SingletonMonoBehaviour<CameraFireShake>._instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Removes any TweenRotation already on the object so InitTween adds its own.
        Destroy(GetComponent<TweenRotation>());

        transform.localEulerAngles = initEulerAngle;

        shootOffset = new Vector3[3];

        // Three jolt directions of 2.5 degrees: on x alone, and x combined with positive or
        // negative y.
        float offset = 2.5f;
        shootOffset[0] = new Vector3(offset, 0 , 0);
        shootOffset[1] = new Vector3(offset, offset, 0);
        shootOffset[2] = new Vector3(offset, -offset, 0);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Fire(){
        if(!isFiring){
            isFiring = true;
        }

        // A running jolt is stopped and the pre-jolt angle restored, so recoil starts from an
        // undisturbed angle.
        if(isShoot){
            isShoot = false;
            StopAllCoroutines();
            transform.localEulerAngles = beforeShootRotation;
        }

        Vector3 eulerAngle = transform.localEulerAngles;

        Vector3 rotation = new Vector3();

        float shakeStep = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.fireCameraShakeOneStep;
        float shakeMax = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.fireCameraShakeMaxOffset;

        // x only moves downward from the rest value: step 1, max 5 and current 359 give
        // Random.Range(max(358, 354), min(360, 359)) = a value between 358 and 359; the floor is
        // 354.
        rotation.x = UnityEngine.Random.Range(Mathf.Max(eulerAngle.x - shakeStep, initEulerAngle.x - shakeMax),
            Mathf.Min(eulerAngle.x + shakeStep, initEulerAngle.x));

        // y is mapped into (-180, 180) and limited to ±120, so a reading of 350 becomes -10 and
        // the window ±shakeMax/2 stays centered on 0.
        eulerAngle.y = Clamp(eulerAngle.y);
        rotation.y = UnityEngine.Random.Range(Mathf.Max(eulerAngle.y - shakeStep, initEulerAngle.y - shakeMax / 2),
            Mathf.Min(eulerAngle.y + shakeStep, initEulerAngle.y + shakeMax / 2));

        // The new rotation has z = 0.
        setTween(eulerAngle, rotation, UITweener.Style.Once, SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.FireSpeed);
    }

    private float Clamp(float value)
    {
        // Example: 200 becomes -160, then is clamped to -120.
        if(value >= 180){
            value -= 360;
        }
        if(value <= -180){
            value += 360;
        }
            
        return Mathf.Clamp(value, -120, 120);
    }

    public void StopFire()
    {
        // Pistols keep their recoil angle; every other gun eases back to rest.
        if (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType != PlayerDecor.EquipGunType.Pistol)
        {

            StopAllCoroutines();

            isFiring = false;

            float shakeStep = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.fireCameraShakeOneStep;
            // Return time scales with the distance from rest in shake steps: FireSpeed 0.1, step 1
            // and x at 356 give 0.1 × 3 / 1 = 0.3 s.
            float time = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.FireSpeed * Mathf.Abs(initEulerAngle.x - transform.localEulerAngles.x) / shakeStep;
            
            setTween(transform.localEulerAngles, initEulerAngle, UITweener.Style.Once, time);
        }
    }

    void setTween(Vector3 from , Vector3 to , UITweener.Style style, float duration){
        InitTween();

        tweenRotate.from = from;
        tweenRotate.to = to;
        tweenRotate.style = style;
        tweenRotate.duration = duration;

        // ResetToBeginning and tweenFactor 0 restart the tween from "from" even when the previous
        // one was mid-way.
        tweenRotate.ResetToBeginning();

        tweenRotate.tweenFactor = 0;
        
        tweenRotate.enabled = true;
    }

    void InitTween(){

        if (tweenRotate == null)
        {
            tweenRotate = gameObject.AddComponent<TweenRotation>();
            // Placeholder settings; setTween overwrites them on every use, and the tween stays
            // disabled until then.
            tweenRotate.style = UITweener.Style.PingPong;
            tweenRotate.duration = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.FireSpeed;

            tweenRotate.enabled = false;
        }
    }

    public void BeShoot()
    {
        LevelMissionManager missionMgr = SingletonMonoBehaviour<LevelMissionManager>.Instance;

        if (!isShoot && !isFiring && !missionMgr.IsSucceed() && !missionMgr.IsFail())
        {
            StartCoroutine(BeShootC());
        }
    }

    IEnumerator BeShootC()
    {
        isShoot = true;

        // Each stage length is halved by beShootTimeFactor, giving 0.015, 0.135 and 0.085 s.
        float duration1 = beShootDuration1 * beShootTimeFactor;

        this.beforeShootRotation = this.transform.localEulerAngles;
        Vector3 offset = shootOffset[Random.Range(0, shootOffset.Length)];

        // Kicks back by the offset, overshoots forward by 1.5 times it, then returns to the saved
        // angle; each stage starts from wherever the previous tween reached.
        setTween(this.transform.localEulerAngles, transform.localEulerAngles - offset, UITweener.Style.Once, duration1);

        yield return new WaitForSeconds(duration1);

        float duration2 = beShootDuration2 * beShootTimeFactor;

        setTween(this.transform.localEulerAngles, transform.localEulerAngles + offset * 1.5f, UITweener.Style.Once, duration2);

        yield return new WaitForSeconds(duration2);

        float duration3 = beShootDuration3 * beShootTimeFactor;
       
        setTween(this.transform.localEulerAngles, beforeShootRotation, UITweener.Style.Once, duration3);

        yield return new WaitForSeconds(duration3);

        // Disabling the tween leaves the camera where stage three ended.
        tweenRotate.enabled = false;

        isShoot = false;
    }

    /// <summary>
    /// Total jolt length, 0.235 s with the current fields.
    /// </summary>
    public float GetBeShootDuration(){
        return (beShootDuration1 + beShootDuration2 + beShootDuration3) * beShootTimeFactor;
    }
}
