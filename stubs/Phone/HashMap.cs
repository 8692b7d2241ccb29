// Stand-in for the phone's java.util.HashMap.
using System.Collections.Generic;

namespace Phone
{
    public class HashMap
    {
        public readonly Dictionary<object, object> entries = new Dictionary<object, object>();

        public object put(object key, object value)
        {
            object old;
            // A null key throws here, unlike Java's HashMap, which accepts one.
            entries.TryGetValue(key, out old);
            entries[key] = value;
            return old;
        }
    }
}
