/*
 * Adds hostage-specific reactions to Health's damage handling: after the base injury logic it
 * notifies the HostageAI, sprays a pooled blood effect for player hits and refreshes the blood bar
 * with current and total health. Start fills the inherited ai field, which BeInjured and
 * IsMustKill use.
 */
using System.Collections;
using UnityEngine;
using jalriNor.Unity;
using Assets.Scripts.LevelEditor;

/// <summary>
/// 仅处理人质的动画与受伤,不暴露接口
/// </summary>
public class HostageHealth : Health
{
    HostageAnimationController animationController;

    private void Awake()
    {
        // Sets the blood bar's vertical offset in Awake, before Start calls base.Start.
        bloodBarOffset.y = 2.2f;
    }

    private void Start()
    {
        base.Start();
        animationController = GetComponent<HostageAnimationController>();
        ai = GetComponent<HostageAI>();
    }

    /// <summary>
    /// 动画控制
    /// </summary>
    protected override void BeInjured(HitParam parm)
    {
        base.BeInjured(parm);

        if (ai != null)
        {
            ai.Hitted();
        }
        SprayBlood(parm);
        GetBloodBar().Hitted(CurrentHealth, totalHealth);
    }

    void SprayBlood(HitParam parm)
    {
        if (!parm.isFromPlayer)
        {
            return;
        }
        Vector3 hitPoint = parm.hit.point;
        GameObject blood = SingletonScript<SdGameObjectPool>.Instance.Obtain("Texiao/FX_Bloodshot_04", 0.5f);
        blood.transform.position = new Vector3(hitPoint.x, hitPoint.y, hitPoint.z);
        StartCoroutine(playParticleC(blood));
    }

    /// <summary>
    /// Waits two frames after the pooled effect is placed, then enables emission and plays each
    /// child particle system.
    /// </summary>
    IEnumerator playParticleC(GameObject bloodObj)
    {
        yield return null;
        yield return null;
        ParticleSystem[] ps = bloodObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in ps)
        {
            particle.enableEmission = true;
            ParticleSystemRenderer render = particle.gameObject.GetComponent<ParticleSystemRenderer>();
            particle.Play(); 
        }
    }

    /// <summary>
    /// 特效同比缩放
    /// </summary>
    /// <param name="gameObj"></param>
    /// <param name="scale"></param>
    public static void ScaleParticleSystem(GameObject gameObj, float scale)
    {
        bool isScaled = false;
        ParticleSystem[] systems = gameObj.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0, count = systems.Length; i < count; ++i)
        {
            ParticleSystem system = systems[i];
            if (system == null)
            {
                continue;
            }
            isScaled = true;
            // Example: scale 2 turns start size 0.5 into 1 and start speed 3 into 6 and doubles
            // each system's local scale; the root gets (scale, scale, 1) only when a non-null
            // system was found.
            system.startSize *= scale;
            system.startSpeed *= scale;
            system.transform.localScale *= scale;
        }
        if (isScaled)
        {
            gameObj.transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    public bool IsMustKill()
    {
        // Reads the ai field filled in Start.
        return ai.IsMustKill();
    }
}
