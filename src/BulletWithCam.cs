using UnityEngine;

/// <summary>
/// The last bullet with its camera: flies from the muzzle to the hit and is removed on arrival.
/// </summary>
public class BulletWithCam : MonoBehaviour
{
    public static BulletWithCam instance;

    public bool isFlying = false;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Move(Vector3 from, Vector3 to, float duration, Transform target)
    {
        isFlying = true;

        TweenPosition tween = NGUITools.AddMissingComponent<TweenPosition>(gameObject);
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        EventDelegate.Add(tween.onFinished, OnArrived, true);
        tween.ResetToBeginning();
        tween.Play();
    }

    void OnArrived()
    {
        isFlying = false;
        Destroy(gameObject);
    }
}
