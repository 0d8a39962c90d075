using ProtoBuf.Meta;
#if FEAT_COMPILER
using ProtoBuf.Compiler;
#endif

namespace ProtoBuf.Serializers
{
    interface IProtoTypeSerializer : IProtoSerializer
    {
        bool CanCreateInstance();
        object CreateInstance(ProtoReader source);

        bool HasCallbacks(TypeModel.CallbackType callbackType);
        void Callback(object value, TypeModel.CallbackType callbackType, SerializationContext context);
#if FEAT_COMPILER
        void EmitCreateInstance(CompilerContext ctx,bool callNoteObject);
        void EmitCallback(CompilerContext ctx, Local valueFrom, TypeModel.CallbackType callbackType);
#endif
    }
}
