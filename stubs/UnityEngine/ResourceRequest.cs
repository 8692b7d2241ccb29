// Stand-in for Unity's UnityEngine.ResourceRequest: an asset load that completes on the next frame.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }
}
