// Stand-in for Unity's UnityEngine.AudioListener: the global volume and pause state.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
