/*
 * Boss level snapshot for JSON export. The BossLevelManager constructor copies the level type and
 * time, then converts each LevelEntity found under the manager through its Export call. The
 * parameterless constructor leaves every field at its default.
 */
using System.Collections.Generic;

namespace Assets.Scripts.LevelEditor
{
    public class JsonBossLevel
    {
        public LevelType type;
        public double levelTime;
        public List<JsonLevelEntity> entities;

        public JsonBossLevel() { }
        /// <summary>
        /// export from Unity
        /// </summary>
        /// <param name="bossLevel"></param>
        public JsonBossLevel(BossLevelManager bossLevel)
        {
            var entities = bossLevel.GetComponentsInChildren<LevelEntity>();
            this.type = bossLevel.levelType;
            this.levelTime = bossLevel.levelTime;
            this.entities = new List<JsonLevelEntity>();
            foreach (var e in entities)
            {
                this.entities.Add(e.Export());
            }
        }
    }

}
