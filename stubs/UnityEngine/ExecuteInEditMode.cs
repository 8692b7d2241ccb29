// Stand-in for Unity's UnityEngine.ExecuteInEditMode.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : System.Attribute { }
}
