using UnityEngine;

namespace Assets.Scripts.LevelEditor
{
    /// <summary>
    /// Editor marker for one placed entity of a level; its transform gives the spawn pose.
    /// </summary>
    public class LevelEntity : MonoBehaviour
    {
        public EntityType entityType;
        public TargetMission targetMission;
        public EntityType attactTarget;
        public BfEvent[] events;
        public bool eventLoop;

        public int score;
        public int hp;
        public int attackDamage;
        public double speedFactor = 1.0;
        public double hitRate;
        public bool log;

        public JsonLevelEntity Export()
        {
            return new JsonLevelEntity(this);
        }
    }
}
