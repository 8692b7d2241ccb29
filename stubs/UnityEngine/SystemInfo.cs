// Stand-in for Unity's UnityEngine.SystemInfo: this machine's values.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }
}
