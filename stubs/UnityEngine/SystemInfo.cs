// Stand-in for Unity's UnityEngine.SystemInfo: the device's values. Each save folder
// (Application.persistentDataPath) is one device: its id is made once and kept in a file there, as a phone keeps its id.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }
    }
}
