/*
 * Builds one randomized level description for the daily event from map positions taken from the
 * configured levels. Awake scans each configured level whose mission type starts with
 * Bot_FindAndKill or Bot_WaveKill. It groups that level's enemy position entries and player
 * position under the trimmed map name. Create then picks a map and splits an enemy count over
 * three waves. It draws positions from those groups, copies difficulty values from the level at
 * UnlockLevelNum - 1, and caches the result until ClearCached is called.
 */
using Assets.Scripts.LevelEditor;
using brinenor.scene;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using jalriNor.Unity;


namespace Game
{
    public class DailyEventLevelFactory : GlobalSingleton<DailyEventLevelFactory>
    {
        /// <summary>
        /// Returned unchanged by every Create call until ClearCached sets it back to null, so
        /// repeated calls get the same daily level.
        /// </summary>
        private LevelBean cachedLevelbean;

        /// <summary>
        /// Map name mapped to every '|'-separated enemy position entry seen on that map; duplicates
        /// across levels are kept, so repeated entries are more likely to be picked at random.
        /// </summary>
        private Dictionary<string, List<string>> allEnemyPos = new Dictionary<string, List<string>>();

        private Dictionary<string, List<int>> allPlayerPos = new Dictionary<string, List<int>>();

        protected override void Awake()
        {
            base.Awake();
            foreach (var level  in PMConfigReader.Instance.level.ListBean)
            {
                if (!level.MissionType.StartsWith("Bot_FindAndKill") && !level.MissionType.StartsWith("Bot_WaveKill"))
                    continue;
                string[] pos = level.EnemyPos.Split('|');
                string map = level.Map.Trim();

                List<string> posList;
                if (!allEnemyPos.TryGetValue(map, out posList))
                {
                    posList = new List<string>();
                    allEnemyPos[map] = posList;
                }

                for (int i = 0; i < pos.Length; i++)
                {
                    posList.Add(pos[i].Trim());
                }

                List<int> playerPosList;
                if (!allPlayerPos.TryGetValue(map, out playerPosList))
                {
                    playerPosList = new List<int>();
                    allPlayerPos[map] = playerPosList;
                }
                playerPosList.Add(level.PlayerPos);
            }
        }

        private static readonly string[] cities = { "0_City", "1_Dust", "2_Battlefield" };

        public LevelBean Create()
        {
            if (cachedLevelbean != null)
                return cachedLevelbean;
            LevelBean data = new LevelBean();
            var lastLevel = PMConfigReader.Instance.level.GetLevel(BFModel.UnlockLevelNum - 1);
            if (lastLevel == null)
                print("Create level id = " + (BFModel.UnlockLevelNum - 1));
            // The chosen name must exist as a key in both position dictionaries, otherwise the
            // dictionary indexers below throw KeyNotFoundException.
            data.Map = cities[UnityEngine.Random.Range(0,cities.Length)];
            //先固定套路
            data.MissionType = "Bot_FindAndKill";
            data.FixPos = 0;
            data.TimeSec = 300;
            // Unlock counts below 10 are treated as 10, so the minimum is (int)(10 * 0.2 + 3) = 5
            // enemies; with 25 unlocked levels it is 8.
            int enemyNum = (int)(Mathf.Max(10,BFModel.UnlockLevelNum) * 0.2f + 3);
            data.MissionTarget = string.Format("Kill {0} terrorists", enemyNum);
            data.EnemyWave = 3;
            StringBuilder sbEnemyNum = new StringBuilder();
            StringBuilder sbPos = new StringBuilder();
            // Enemy and player positions both come from the randomly chosen map.
            var posList = allEnemyPos[data.Map];
            for (int i = 0; i < 3; i++)
            {
                if (i != 0)
                {
                    sbEnemyNum.Append(',');
                    sbPos.Append('|');
                }
                // Integer Random.Range excludes its upper bound, so wave i gets 1 to enemyNum - (2
                // - i), which leaves at least one enemy for each later wave; the last wave takes
                // the rest. With 5 enemies the first wave gets 1..3, say 2, the second 1..2, say
                // 1, and the third gets 2, giving EnemyNum "2,1,2".
                int waveEnemyNum = UnityEngine.Random.Range(1,(enemyNum - (2 - i)) + 1);
                if (i == 2)  waveEnemyNum = enemyNum;
                enemyNum -= waveEnemyNum;
                sbEnemyNum.Append(waveEnemyNum);
                // Each wave draws its position independently, so two waves can share one entry.
                sbPos.Append(posList[UnityEngine.Random.Range(0, posList.Count)]);
            }
            data.EnemyNum = sbEnemyNum.ToString();
            data.EnemyPos = sbPos.ToString();

            data.LevelID = Level.DailyEventLevelID;
            data.Order = lastLevel.Order;
            data.PlayerPos = allPlayerPos[data.Map][UnityEngine.Random.Range(0,allPlayerPos[data.Map].Count)];
            data.EnemeyHPRatio = lastLevel.EnemeyHPRatio;
            data.EnemyAttack = lastLevel.EnemyAttack;
            data.EnemyHitRate = lastLevel.EnemyHitRate;
            data.EnemyAI = 1;
            data.Order = data.LevelID;
            cachedLevelbean = data;
            return data;
        }

        public void ClearCached()
        {
            cachedLevelbean = null;
        }
    }
}
