// Stand-in for Unity's UnityEngine.HideInInspector.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute { }
}
