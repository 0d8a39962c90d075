using System;

namespace ProtoBuf
{
    /// <summary>
    /// Additional (optional) behaviours that can be specified when applying serialization attributes
    /// and settings.
    /// </summary>
    [Flags]
    public enum MemberSerializationOptions
    {
        /// <summary>
        /// No additional options.
        /// </summary>
        None = 0,
        /// <summary>
        /// Indicates that repeated elements should use packed encoding (v2 only), if possible.
        /// </summary>
        Packed = 0x01,
        /// <summary>
        /// Indicates that the given item is required.
        /// </summary>
        Required = 0x2,
        /// <summary>
        /// Enables full object-tracking/full-graph support.
        /// </summary>
        AsReference = 0x4,
        /// <summary>
        /// Embeds the type information into the stream, allowing usage with types not known in advance.
        /// </summary>
        DynamicType = 0x8,
        /// <summary>
        /// Specifies that the collection should be recycled, using existing (non-null) instances
        /// wherever possible instead of re-allocating (this is the default for collections).
        /// </summary>
        OverwriteList = 0x10,
        /// <summary>
        /// Indicates that any IEquatable type should use Equals instead of ==, to test for a difference; this allows
        /// for example DateTime members that do not have exactly the same DateTimeKind. This is less efficient (in CPU terms)
        /// than using the default equality test. (v2 only)
        /// </summary>
        AsReferenceHasValue = 0x20,
    }
}
