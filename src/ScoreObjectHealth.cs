using UnityEngine;

/// <summary>
/// A crate or other object worth a score: destroying it scores, counts as a kill and removes it.
/// </summary>
public class ScoreObjectHealth : Health
{
    public int score;

    protected override void DeadExec(HitParam parm)
    {
        base.DeadExec(parm);

        SingletonMonoBehaviour<ScoreManager>.Instance.AddScore(score);
        SingletonMonoBehaviour<UIManager>.Instance.PopScore(transform, score, Color.yellow);
        SingletonMonoBehaviour<LevelMissionManager>.Instance.KillOneEnemy();

        gameObject.SetActiveRecursively(false);
    }
}
