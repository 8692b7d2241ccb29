// Stand-in for Unity's UnityEngine.RequireComponent.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        public System.Type m_Type0;

        /// <summary>
        /// Unity also takes two or three types.
        /// </summary>
        public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
