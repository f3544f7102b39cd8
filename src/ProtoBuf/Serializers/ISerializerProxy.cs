namespace ProtoBuf.Serializers
{
    /// <summary>
    /// ISerializerProxy exposes a wrapped IProtoSerializer. IProtoTypeSerializer extends
    /// serialization with callback and instance-creation hooks.
    /// </summary>
    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        /// <summary>
        /// Callback events are selected by TypeModel.CallbackType, and HasCallbacks answers for one
        /// type at a time.
        /// </summary>
        bool HasCallbacks(ProtoBuf.Meta.TypeModel.CallbackType callbackType);
        bool CanCreateInstance();
        object CreateInstance(ProtoReader source);
        void Callback(object value, ProtoBuf.Meta.TypeModel.CallbackType callbackType, SerializationContext context);
    }
}
