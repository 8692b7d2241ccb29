/*
 * Serializable description of one level entity: its type, mission, combat stats, spawn transform
 * and event list. The LevelEntity constructor exports an edited entity, stores position, rotation
 * and scale as SdVector3, and converts each BfEvent. The GetReal methods turn those vectors back
 * into Unity vectors. MustKill decides whether the entity counts toward a kill objective.
 * CreatePlayer and CreateEnemy fill a fresh instance from a placeholder transform.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.LevelEditor
{
    [Serializable]
    public class JsonLevelEntity
    {
        public EntityType type;
        public TargetMission targetMission;
        public EntityType attackTarget;
        public JsonEvent[] events;
        public bool eventLoop;

        public SdVector3 spawnPosition;
        public SdVector3 spawnRotation;
        public SdVector3 spawnScale;

        public int score;
        public int hp;
        public int attackDamage;
        public double speedFactor;
        public double hitRate;
        public bool log;

        public JsonLevelEntity() { }
        /// <summary>
        /// export from Unity
        /// </summary>
        /// <param name="level"></param>
        public JsonLevelEntity(LevelEntity level)
        {
            this.type = level.entityType;
            this.targetMission = level.targetMission;
            this.attackTarget = level.attactTarget;
            this.eventLoop = level.eventLoop;
            this.score = level.score;
            this.hp = level.hp;
            this.attackDamage = level.attackDamage;
            this.hitRate = level.hitRate;
            this.log = level.log;
            this.speedFactor = level.speedFactor;

            spawnRotation = new SdVector3(level.transform.eulerAngles);
            spawnPosition = new SdVector3(level.transform.position);
            spawnScale = new SdVector3(level.transform.localScale);

            // When the source has no events, events stays null rather than becoming an empty
            // array.
            if (level.events != null)
            {
                events = new JsonEvent[level.events.Length];
                for (int i = 0; i < events.Length; ++i)
                {
                    var e1 = level.events[i];
                    events[i] = new JsonEvent(e1);
                    // JsonEvent's constructor leaves subEvent unset, so the nested sub-event is
                    // attached here. JsonSubEvent throws if that sub-event itself contains a
                    // SubEvent.
                    if (e1.eventType == BfEventType.SubEvent)
                    {
                        events[i].subEvent = new JsonSubEvent(e1.subEvent);
                    }
                }
            }
        }

        public Vector3 GetRealPosition()
        {
            return spawnPosition.ToVector3();
        }

        public Vector3 GetRealRotation()
        {
            return spawnRotation.ToVector3();
        }

        public Vector3 GetRealLocalScale()
        {
            return spawnScale.ToVector3();
        }

        /// <summary>
        /// Returns true only when both conditions hold: the type is one of the seven enemy or crate
        /// types, and the mission is Kill. For example, a CrateS with any other mission returns
        /// false.
        /// </summary>
        public bool MustKill()
        {
            return (type == EntityType.EnemyCar || type == EntityType.EnemyHelicopter || type == EntityType.EnemyRPG ||
                type == EntityType.EnemySoldier || type == EntityType.EnemySoldier2 || type == EntityType.CrateL || type == EntityType.CrateS) &&
                (targetMission == TargetMission.Kill );
        }

        /// <summary>
        /// Sets only type, hp, position and rotation, and hp comes from the player model.
        /// spawnScale and the remaining fields keep their defaults.
        /// </summary>
        public void CreatePlayer(Transform placehold)
        {
            this.type = EntityType.Player;
            var position = placehold.position;
            this.hp = BFController.Instance.model.HP;
            this.spawnPosition = new SdVector3(position);
            this.spawnRotation = new SdVector3(placehold.eulerAngles);
        }

        /// <summary>
        /// Builds an EnemySoldier that attacks the Player for 10 damage. The configured base HP is
        /// cast to int, so a value of 99.9 becomes 99.
        /// </summary>
        public void CreateEnemy(Transform placehold)
        {
            this.type = EntityType.EnemySoldier;
            this.hp = (int)PMConfigReader.Instance.exGlobal.BotBaseHp;
            var position = placehold.position;
            this.spawnPosition = new SdVector3(position);
            this.spawnRotation = new SdVector3(placehold.eulerAngles);
            this.attackTarget = EntityType.Player;
            this.attackDamage = 10;
        }
    }
}
