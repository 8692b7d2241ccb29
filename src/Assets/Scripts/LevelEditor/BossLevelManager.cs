using UnityEngine;

namespace Assets.Scripts.LevelEditor
{
    /// <summary>
    /// Editor root of a boss stage; its LevelEntity children are the stage's entities.
    /// </summary>
    public class BossLevelManager : MonoBehaviour
    {
        public LevelType levelType;
        public double levelTime;
    }
}
