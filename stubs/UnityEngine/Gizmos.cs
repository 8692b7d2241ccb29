// Stand-in for Unity's UnityEngine.Gizmos: editor drawing, nothing to do here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
