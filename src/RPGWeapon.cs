/*
 * Launches the RPG's rocket as a pooled effect that a TweenPosition moves from the fire point to a
 * lowered target over RPGAI.rpgFlyTime; GetShootNum returns 1 and GetRandomTargetLen returns 0.
 */
using UnityEngine;
using jalriNor.Unity;
using Util;

public class RPGWeapon : EnemyWeapon
{
    private void Awake()
    {

    }

    /// <summary>
    /// 特效没有贴着地面,有些突兀
    /// </summary>
    /// <param name="to"></param>
    public override void CastRay(Vector3 to)
    {
        // Lowers the end point by 2, e.g. target y 1.5 becomes -0.5; the direction below uses this
        // lowered point.
        to.y -= 2;
        //设置炮弹的初识飞行方向
        Vector3 dir = Vector3.Normalize(to - firePositionTo.transform.position);
        // Rotates the rocket so its local back axis, not its forward axis, points along the flight
        // direction.
        Quaternion rocketRotation = Quaternion.FromToRotation(Vector3.back, dir);
        GameObject effect = SingletonScript<SdGameObjectPool>.Instance.Obtain(
            "Texiao/RPGRocket_Enemy",
            firePositionTo.transform.position,
            rocketRotation,
            5);

        effect.transform.parent = SingletonScript<TempContainer>.Instance.transform;
        Vector3 localScale = effect.transform.localScale;
        effect.transform.localScale = localScale;

        TweenPosition tweenPositon = effect.AddComponent<TweenPosition>();
        // The tween follows Time.timeScale, as does WaitForSeconds in RPGAI.FailureC, so flight
        // and player death stay in step.
        tweenPositon.ignoreTimeScale = false;
        tweenPositon.from = effect.transform.position;
        tweenPositon.to = to;
        tweenPositon.duration = RPGAI.rpgFlyTime;
        tweenPositon.Play();
    }

    protected override int GetShootNum()
    {
        return 1;
    }

    protected override float GetRandomTargetLen()
    {
        return 0;
    }
}
