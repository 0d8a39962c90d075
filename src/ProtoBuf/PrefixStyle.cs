namespace ProtoBuf
{
    /// <summary>
    /// Indicates how submessages are encoded
    /// </summary>
    public enum PrefixStyle
    {
        /// <summary>
        /// Base-128 variant encoding, as used by Google protocol-buffers
        /// This is precise and efficient.
        /// </summary>
        Base128 = 1,
        /// <summary>
        /// Fixed-size 32-bit encoding. This is inefficient for small messages.
        /// </summary>
        Fixed32 = 2,
        /// <summary>
        /// Fixed-size 32-bit big-endian encoding. This is inefficient for small messages.
        /// </summary>
        Fixed32BigEndian = 3,

        /// <summary>
        /// No length prefix. Details of the message boundaries are the
        /// responsibility of the application.
        /// </summary>
        None = 0
    }
}
