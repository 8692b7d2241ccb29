namespace LitJson
{
    internal enum ParserToken
    {
        /// <summary>
        /// Starts at 65536 so these grammar symbols do not overlap character values.
        /// </summary>
        None = 65536,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        End,
        Epsilon
    }
}
