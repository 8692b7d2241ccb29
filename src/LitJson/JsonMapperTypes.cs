using System;
using System.Reflection;

namespace LitJson
{
    /// <summary>
    /// Cached per-member info; IsField tells a field from a property.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    /// <summary>
    /// Custom serializers and importers: the generic public forms are wrapped into these untyped
    /// ones.
    /// </summary>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
