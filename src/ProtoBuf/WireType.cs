namespace ProtoBuf
{
    /// <summary>
    /// Describes the type of an element in a protocol-buffer stream. The value is stored
    /// in the low 3 bits of a field-prefix value.
    /// </summary>
    public enum WireType
    {
        /// <summary>
        /// The handling of "negative" depends on the specific data type used when defining
        /// the model; for example: Int32/Int64 are variant encoded, but with treating all
        /// "negative" values as "very large" positive numbers; there are separate
        /// SignedVariant (Z32/Z64) and Fixed* encodings for efficient transmission
        /// of negative values.
        /// </summary>
        Variant,
        /// <summary>
        /// Fixed-length 64-bit data.
        /// </summary>
        Fixed64,
        /// <summary>
        /// A length prefix, followed by that many bytes of custom data.
        /// </summary>
        String,
        /// <summary>
        /// Indicates the start of a logical grouping. NOTE: this library does not directly
        /// support this wire-type, and this wire type is deprecated.
        /// </summary>
        StartGroup,
        /// <summary>
        /// Indicates the end of a logical grouping. NOTE: this library does not directly
        /// support this wire-type, and this wire type is deprecated.
        /// </summary>
        EndGroup,
        /// <summary>
        /// Fixed-length 32-bit data.
        /// </summary>
        Fixed32,
        /// <summary>
        /// Variable-length integer (+ve and -ve values interleaved) 32-bit data.
        /// </summary>
        SignedVariant = 8,
        /// <summary>
        /// Indicates an unknown wire-type; this may indicate uninitialized data (such as trying to downlevel
        /// using a Fixed32-encoded sub-message as the base, in which the outer header is seen as all zeroes).
        /// </summary>
        None = -1
    }
}
