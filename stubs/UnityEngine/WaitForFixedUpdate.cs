// Stand-in for Unity's UnityEngine.WaitForFixedUpdate.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
