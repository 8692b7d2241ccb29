using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
    /// <summary>
    /// The JSON value kinds a wrapper can hold.
    /// </summary>
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    /// <summary>
    /// One node that acts as a list for arrays and an ordered dictionary for objects; the Is* flags
    /// say which kind it is.
    /// </summary>
    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);
        void SetDouble(double val);
        void SetInt(int val);
        void SetJsonType(JsonType type);
        void SetLong(long val);
        void SetString(string val);

        string ToJson();
        void ToJson(JsonWriter writer);
    }

    /// <summary>
    /// Makes empty nodes while JSON is read into wrappers.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory();
}
