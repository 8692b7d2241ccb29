/*
 * Health for a static target that counts hits and shows a blood bar. On death it tips its
 * EnemyStaticTarget child over with a rotation tween, plays a sound, reports the kill and returns
 * the object to the pool after the fall. A kill on the first hit also counts as a one-shot kill
 * and pops a bonus score. Stand runs the tween in reverse to raise the target again.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity;

public class TargetHealth : Health
{
    /**
     * Fall duration of action "fall down"
     */
    public const float fallDuration = 0.5f;

    private GameObject fallTarget;

    /// <summary>
    /// Hits taken while alive. Dying with a count of 1 marks a one-shot kill.
    /// </summary>
    public int hitNum = 0;
    /**
     * Get the target to perform fall action (tween action for position and rotation) 
     */
    public GameObject FallTarget
    {
        get
        {
            // The child is looked up by name once and cached; it must exist under this transform.
            if (fallTarget == null)
            {
                fallTarget = this.transform.FindChild("EnemyStaticTarget").gameObject;
            }

            return fallTarget;
        }
    }

    void Awake()
    {
        bloodBarOffset.y = 3.2f;
    }


    protected override void BeInjured(HitParam parm)
    {
        base.BeInjured(parm);

        GetBloodBar().Hitted(CurrentHealth, totalHealth);
    }

    public override void Damage(int damage, HitParam parm)
    {
        // Hits on an already dead target are not counted.
        if (CurrentHealth > 0)
        {
            hitNum++;
        }

        base.Damage(damage, parm);
    }

    protected override void DeadExec(HitParam parm)
    {
        base.DeadExec(parm);

        SingletonMonoBehaviour<SoundManager>.Instance.Play("fx_target_down");

        Rotation(Vector3.zero, new Vector3(-90, 0, 0));

        SingletonMonoBehaviour<LevelMissionManager>.Instance.KillOneEnemy();


        if (hitNum == 1)
        {
            LevelMissionManager.Instance.OneShotKillNum++;
            SingletonMonoBehaviour<UIManager>.Instance.PopScore(transform.Find("EnemyStaticTarget/headcollider"), SingletonScript<PMConfigReader>.Instance.exGlobal.OneShotKillScore, Color.green);
        }

        // The object is freed only after fallDuration, so the fall tween finishes first.
        StartCoroutine(FreeC());

        GetBloodBar().Hide();
    }

    private void Rotation(Vector3 from, Vector3 to)
    {
        var rotationTween = NGUITools.AddMissingComponent<TweenRotation>(FallTarget);
        rotationTween.from = from;
        rotationTween.to = to;
        rotationTween.duration = fallDuration;
        // ResetToBeginning lets a reused tween component play again from its from value.
        rotationTween.ResetToBeginning();
        rotationTween.Play();
    }

    public void Stand()
    {
        // Snaps the target to the fallen pose before tweening it upright.
        Vector3 from = new Vector3(-90, 0, 0);

        FallTarget.transform.eulerAngles = from;

        Rotation(from, Vector3.zero);

        SingletonMonoBehaviour<SoundManager>.Instance.Play("fx_target_up");
    }

    IEnumerator FreeC()
    {
        yield return new WaitForSeconds(fallDuration);
        SingletonScript<SdGameObjectPool>.Instance.Free("Prefabs/Character/EnemyStaticTarget", gameObject);
    }
}
