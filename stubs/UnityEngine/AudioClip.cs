// Stand-in for Unity's UnityEngine.AudioClip: a clip with no samples unless a length is given.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
        public int samples { get { return (int)(length * frequency); } }

        internal AudioClip() { }
    }
}
