namespace ProtoBuf
{
    /// <summary>
    /// Controls how implicit fields (as used on the early dynamic serialization API) should be detected.
    /// </summary>
    public enum ImplicitFields
    {
        /// <summary>
        /// Only regard an explicit set of fields (via their numbers) as serialized data.
        /// </summary>
        None,
        /// <summary>
        /// Only regard public properties and fields as serialized data.
        /// </summary>
        AllPublic,
        /// <summary>
        /// Regard public and non-public properties and fields as serialized data.
        /// </summary>
        AllFields
    }
}
