/*
 * JSON shape of one level, holding its entities and an optional boss level. GetStageZones parses
 * the comma-separated stageZones string into integers.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.LevelEditor
{
    public class JsonLevelManager
    {
        public int no;
        public LevelType type;
        public double levelTime;
        public int targetScore;
        public List<JsonLevelEntity> entities;
        public string stageZones;

        public JsonBossLevel bossLevel;

        public JsonLevelManager() { }

        /// <summary>
        /// A null string gives an empty list, and pieces rejected by int.TryParse are dropped. For
        /// example, "1, 2,x,3" yields 1, 2 and 3.
        /// </summary>
        public List<int> GetStageZones()
        {
            List<int> list = new List<int>();
            if (stageZones != null)
            {
                var nums = stageZones.Split(',');
                foreach (var n in nums)
                {
                    int num;
                    if (int.TryParse(n, out num))
                    {
                        list.Add(num);
                    }
                }
            }
            return list;
        }
    }
}
