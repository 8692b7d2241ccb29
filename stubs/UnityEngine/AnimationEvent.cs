// Stand-in for Unity's UnityEngine.AnimationEvent.
namespace UnityEngine
{
    [System.Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
        public AnimationState animationState { get; internal set; }
    }
}
