using System.IO;
using ProtoBuf.Meta;

namespace ProtoBuf {
    /// <summary>
    /// BeginAppend pairs with EndAppend, and BeginQuery pairs with EndQuery.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// Create a stream to append additional data to the extension object, allowing any necessary separators between chunks if necessary
        /// </summary>
        /// <returns>The stream to append additional fields to the extension</returns>
        System.IO.Stream BeginAppend();
        /// <summary>
        /// Ammend the extension object with a new set of bytes, optionally performing a commit and if committed
        /// possibly updating the internal extension data; this allows extension data to be stored oddly (not just as a stream).
        /// Note that END_GROUP markers can be omitted - they will be added automatically when needed.
        /// </summary>
        /// <param name="stream">The stream of appended data</param>
        /// <param name="commit">Should the data be stored, or discarded?</param>
        void EndAppend(System.IO.Stream stream, bool commit);
        /// <summary>
        /// Provide a stream of all stored extension data
        /// </summary>
        /// <returns>The total extension data</returns>
        System.IO.Stream BeginQuery();
        /// <summary>
        /// Indicates that all extension data has been consumed
        /// </summary>
        /// <param name="stream">The stream that was being used for querying</param>
        void EndQuery(System.IO.Stream stream);
        /// <summary>
        /// Obtains the length of the stored extension data in bytes
        /// </summary>
        int GetLength();
    }
}
