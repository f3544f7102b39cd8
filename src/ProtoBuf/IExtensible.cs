namespace ProtoBuf {
    public interface IExtensible
    {
        /// <summary>
        /// Retrieves the extension object corresponding to the incoming IExtensible object, optionally creating the extension object if none exists.
        /// </summary>
        /// <param name="createIfMissing">Should a new extension object be created if none already exists?</param>
        /// <returns>The extension object corresponding to the incoming IExtensible object (if an extension object already exists) or null if no extension object exists.</returns>
        IExtension GetExtensionObject(bool createIfMissing);
    }
}
