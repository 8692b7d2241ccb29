/*
 * Switches between the normal aim camera and the gun's zoom camera, animating the switch.
 * TriggerAim activates the zoom camera at the normal camera's world pose and tweens it over 0.15 s
 * to its own recorded world pose, then runs the callback, restores its original parent and local
 * pose, and records that pose again. A coroutine reapplies aim mode 0.2 s later and only then
 * clears isZooming, which stays true through the whole transition. Start must run first, since it
 * records the parent and local pose restored at the end.
 */
using UnityEngine;
using System.Collections;
using Util;
using jalriNor.Unity;

public class GunCameraSwich : SingletonScript<GunCameraSwich>
{
    private Vector3 aimCamOriginLocalPos;
    private Quaternion aimCamOriginRot;

    private bool isInitOrigin;
    private Vector3 aimCamOriginWorldPos;
    private Vector3 aimCamOriginWorldEuler;

    [HideInInspector]
    public bool isZooming;

    private Transform aimCamOriginParent;

    private Camera aimCamera
    {
        get
        {
            return SingletonMonoBehaviour<PlayerDecor>.Instance.CamZoomIn;
        }
    }

    private void Start()
    {
        // The zoom camera starts with the normal aim camera's field of view.
        aimCamera.fov = SingletonMonoBehaviour<GlobalReference>.Instance.camNormalAim.fov;

        aimCamOriginLocalPos = aimCamera.transform.localPosition;
        aimCamOriginRot = aimCamera.transform.localRotation;
        aimCamOriginParent = aimCamera.transform.parent;
    }

    public void AimMode()
    {
        SingletonMonoBehaviour<GlobalReference>.Instance.camNormalAim.active = false;
        if (aimCamera != null)
        {
            aimCamera.active = true;
            aimCamera.depth = -2;
            // Reparenting keeps the camera's world pose, and from then on it follows the player.
            aimCamera.transform.parent = SingletonMonoBehaviour<GlobalReference>.Instance.player.transform;
        }
    }

    public void NormalMode()
    {
        SingletonMonoBehaviour<GlobalReference>.Instance.camNormalAim.active = true;
        if (aimCamera != null)
        {
            aimCamera.active = false;
        }
    }

    public void TriggerAim(EventDelegate.Callback callback)
    {
        if (aimCamera == null)
        {
            return;
        }

        isZooming = true;

        HandAnimationController.Instance.Idle();
        HandAnimationController.Instance.StopAnimation();

        AimMode();

        InitAimOrigin(false);

        // Starting from the normal camera's pose makes the zoom appear to move out of it.
        aimCamera.transform.position = SingletonMonoBehaviour<GlobalReference>.Instance.camNormalAim.transform.position;
        aimCamera.transform.eulerAngles = SingletonMonoBehaviour<GlobalReference>.Instance.camNormalAim.transform.eulerAngles;
        float duration = 0.15f;
        TweenWorldPosition tween = TweenWorldPosition.Begin(aimCamera.gameObject, duration, aimCamOriginWorldPos);
        TweenWorldRotation tweenRot = TweenWorldRotation.Begin(aimCamera.gameObject, duration, aimCamOriginWorldEuler);

        // Registered as one-shot; the callback runs before the camera is moved back, so it sees
        // the tween's end pose.
        EventDelegate.Add(tween.onFinished, () =>
        {
            tween.enabled = false;
            tweenRot.enabled = false;
            callback();
            aimCamera.transform.parent = aimCamOriginParent;
            aimCamera.transform.localPosition = aimCamOriginLocalPos;
            aimCamera.transform.localRotation = aimCamOriginRot;
            // Forced refresh stores the restored pose as the target for the next transition.
            InitAimOrigin(true);
            HandAnimationController.Instance.Idle();

            StartCoroutine(TriggerAimC());
        }, true);
    }

    IEnumerator TriggerAimC()
    {
        yield return new WaitForSeconds(0.2f); 
        AimMode();
        isZooming = false;
    }

    void InitAimOrigin(bool forceInit)
    {
        // Without forceInit only the first call records a pose; TriggerAim forces a refresh after
        // each transition.
        if (isInitOrigin && !forceInit)
        {
            return;
        }

        if (aimCamera == null)
        {
            return;
        }

        isInitOrigin = true;
        aimCamOriginWorldPos = aimCamera.transform.position;
        aimCamOriginWorldEuler = aimCamera.transform.eulerAngles;
    }

    private void Update()
    {
    }

}
