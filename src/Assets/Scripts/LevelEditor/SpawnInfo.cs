using Assets.Scripts.Feature.Battle;
using Assets.Scripts.Feature.Battle.IndestructableStuff;
using Assets.Scripts.Feature.Battle.StateMachines.Enemy;
using MissionCommand;

namespace Assets.Scripts.LevelEditor
{
    /// <summary>
    /// Holds no members, so an instance carries no spawn data.
    /// </summary>
    public class SpawnInfo
    {
    }
}
