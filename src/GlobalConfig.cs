/*
 * Holds gameplay tuning on a prefab singleton: shot damage by body part, enemy timing and
 * distances, HP colour thresholds and UI animation curves. DamageFactor is marked Serializable so
 * that Unity shows it in the inspector and saves its three multipliers with the prefab. The values
 * written here are only defaults; values saved on the prefab replace them.
 */
using System;
using UnityEngine;

/// <summary>
/// Gameplay tuning held on the GlobalConfig prefab.
/// </summary>
public class GlobalConfig : PrefabSingleton<GlobalConfig>
{
    public enum BodyOrgan
    {
        Head,
        Body,
        Limb
    }

    [Serializable]
    public class DamageFactor
    {
        /// <summary>
        /// With these defaults a head hit weighs 3 / 0.6 = 5 times a limb hit.
        /// </summary>
        public float head = 3f;
        public float body = 1f;
        public float limb = 0.6f;

        /// <summary>
        /// Any value that is not Head or Body takes the default branch, so Limb and any other
        /// number cast to BodyOrgan both get limb.
        /// </summary>
        public float GetFactor(BodyOrgan organ)
        {
            switch (organ)
            {
                case BodyOrgan.Head:
                    return head;
                case BodyOrgan.Body:
                    return body;
                default:
                    return limb;
            }
        }
    }

    public DamageFactor damageFactor = new DamageFactor();

    public float aimZoomFovMaxOffset = 40f;
    public bool openAimCorssDetect = true;
    public float minEnemyHPBar = 0.05f;
    public float minHelicAttackGapSec = 3f;
    public float maxHelicAttackGapSec = 6f;
    public float enemyIdentifyTime = 1.5f;
    public float deadDisapearTime = 3f;
    public float EnemySafeDistance = 8f;
    public float MinDistForEscape = 5f;
    public float GrenadeRadius = 6f;
    public float maxMoveSpeed = 4f;
    public float RedHPRatio = 0.3f;
    public float YellowHPRatio = 0.6f;
    public float RPGResetTime = 5f;

    /// <summary>
    /// Each of these min/max pairs bounds an interval in seconds, like the helicopter pair above.
    /// </summary>
    public float minEnemyAttackGapSec = 1.5f;
    public float maxEnemyAttackGapSec = 3.5f;
    public float EasyEnemeyAttackDec = 0.3f;
    public float EasyEnemeyRunDec = 0.3f;
    public float EnemyHitRateCoef = 0.5f;
    public float EnemyAttackFadeOffStart = 20f;
    public float EnemyAttackFadeOffEnd = 60f;
    public float vehicleVitalDamageFactor = 2f;

    /// <summary>
    /// Maps 0..1 linearly onto 0.2..2. Evaluate(0.5) gives 0.2 + 0.5 × 1.8 = 1.1.
    /// </summary>
    public AnimationCurve sensitiveCurve = AnimationCurve.Linear(0f, 0.2f, 1f, 2f);
    /// <summary>
    /// Rises past full size to 1.2 at 0.7, then settles back to 1 at the end.
    /// </summary>
    public AnimationCurve winTitleTween = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.2f), new Keyframe(1f, 1f));
    /// <summary>
    /// The same overshoot shape, with a smaller peak of 1.1 at 0.8.
    /// </summary>
    public AnimationCurve windownOpenAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.8f, 1.1f), new Keyframe(1f, 1f));
}
