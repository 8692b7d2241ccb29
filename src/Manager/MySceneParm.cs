/*
 * Carries parameters into a scene load. It holds either a battle mode string or a level id with an
 * easy-mode flag, depending on which constructor is used.
 */
using Manager;
using jalriNor.Unity.Scenes;

namespace Manager
{
    public class MySceneParm : ISceneParam
    {
        public string battleMode;
        public int levelId;
        public bool isEasyMode;
        public bool isFirstWin;

        public MySceneParm(string battleMode)
        {
            this.battleMode = battleMode;
        }

        public MySceneParm(int levelId, bool _isEasy = false)
        {
            this.levelId = levelId;
            isEasyMode = _isEasy;
        }

        public bool IsTrainLevel()
        {
            // Level ids 1000 through 1002 inclusive count as training levels; 999 and 1003 do not.
            return 1000 <= levelId && levelId <= 1002;
        }
    }
}
