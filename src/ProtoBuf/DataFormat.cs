namespace ProtoBuf
{
    /// <summary>
    /// Indicates the encoding used to represent data when serializing.
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// Uses "zigzag" variant encoding (efficient for small +ve and -ve values)
        /// </summary>
        ZigZag = 1,
        /// <summary>
        /// Uses the same variant encoding as Google's protocol buffers (treats all
        /// negatives as very large +ve numbers)
        /// </summary>
        TwosComplement,
        /// <summary>
        /// When applied to signed integer-based types (Int16, Int32, Int64),
        /// indicates that fixed-length encoding should be used, rather than
        /// the more common variable-length encoding.  This is useful for data
        /// with a high frequency of negative values.
        /// </summary>
        FixedSize,
        /// <summary>
        /// This is a more standards-based encoding for groups, treating them
        /// as a single blob (but exposed as an obvious byte-sequence)
        /// </summary>
        Group,
        /// <summary>
        /// This is the most standards-based encoding, with all the implied performance
        /// and interoperability concerns
        /// </summary>
        Default = 0
    }
}
