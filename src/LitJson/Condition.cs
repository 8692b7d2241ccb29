namespace LitJson
{
    /// <summary>
    /// Reader context states.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
