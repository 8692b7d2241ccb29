// Stand-in for Unity's UnityEngine.AddComponentMenu.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class AddComponentMenu : System.Attribute
    {
        /// <summary>
        /// Unity's attribute can also take an order, which this stub lacks.
        /// </summary>
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public string componentMenu { get; private set; }
    }
}
