/*
 * Declares a public class in the level editor namespace with no members.
 */
namespace Assets.Scripts.LevelEditor
{
    public class SpawnInfo
    {
    }
}
