// Stand-in for Unity's UnityEngine.AudioClip: a clip with no samples unless a length is given.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }

        internal AudioClip() { }
    }
}
