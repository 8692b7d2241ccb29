// Stand-in for Unity's UnityEngine.QueueMode.
namespace UnityEngine
{
    public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }
}
