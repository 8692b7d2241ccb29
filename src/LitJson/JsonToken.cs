namespace LitJson
{
    /// <summary>
    /// Tokens the reader reports as it walks the JSON.
    /// </summary>
    public enum JsonToken
    {
        None,
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}
