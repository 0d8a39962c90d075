using System.IO;

namespace ProtoBuf
{
	/// <summary>
	/// Provides a common interface for all extension implementations.
	/// </summary>
	public interface IExtension{
		/// <summary>
		/// Requests a stream into which new data can be appended; this happens *in general* in order of
		/// field-number, but similar fields (for example "repeated") may be consecutive.
		/// </summary>
		Stream BeginAppend();
		/// <summary>
		/// Indicates that all operations on the stream have now been completed
		/// </summary>
		void EndAppend(Stream stream, bool commit);
		/// <summary>
		/// Retrieves a stream from which existing data can be read; if a length is returned, it
		/// indicates the number of bytes of data available; using -1 indicates "read to the end of the stream".
		/// </summary>
		Stream BeginQuery();
		/// <summary>
		/// Indicates that all operations on the stream have now been completed
		/// </summary>
		void EndQuery(Stream stream);

		/// <summary>
		/// Obtains the length (in bytes) of the stream
		/// </summary>
		int GetLength();
	}
}
