#if !NO_RUNTIME
using ProtoBuf.Serializers;
using ProtoBuf.Meta;
#endif

namespace ProtoBuf
{
	/// <summary>
	/// Indicates that the implementing type has extension data.
	/// </summary>
	/// <remarks>Extension data is usually managed by an instance of <see cref="IExtension"/>, as provided by the
	/// <see cref="Extensible"/> type.</remarks>
	public interface IExtensible
	{
		/// <summary>
		/// Retrieves the <see cref="IExtension" /> instance for this message, creating it if
		/// requested and not already present.
		/// </summary>
		/// <param name="createIfMissing">Whether to create a new extension if one does not already exist.</param>
		/// <returns>The <see cref="IExtension" /> instance for this message; this can be null
		/// if no extension exists and <paramref name="createIfMissing" /> is false.</returns>
		IExtension GetExtensionObject(bool createIfMissing);

	}
}
