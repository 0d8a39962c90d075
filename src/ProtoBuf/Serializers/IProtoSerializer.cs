using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    interface IProtoSerializer
    {
#if FEAT_COMPILER
        Compiler.CompilerContext.ILTypeWrapper EmitReadRoot(Compiler.CompilerContext ctx, Compiler.Local valueFrom);
        Compiler.CompilerContext.ILTypeWrapper EmitReadInto(Compiler.CompilerContext ctx, Compiler.Local valueFrom);
        void EmitWrite(Compiler.CompilerContext ctx, Compiler.Local valueFrom);
        void EmitWriteRoot(Compiler.CompilerContext ctx, Compiler.Local valueFrom);
#endif
        Type ExpectedType { get; }
        /// <summary>
        /// Writes a value to a suitable destination
        /// </summary>
        void Write(object value, ProtoWriter dest);

        /// <summary>
        /// Provides the value from depending on its expected format
        /// </summary>
        object Read(object value, ProtoReader source);

        /// <summary>
        /// Indicates whether the value should be Read up-front, or whether this
        /// type is complex and uses special handling
        /// </summary>
        bool RequiresOldValue { get; }

        /// <summary>
        /// Indicates whether this object expects to return a value from Read - this
        /// is typically not the case for sub-objects (but will be for primitives etc)
        /// </summary>
        bool ReturnsValue { get; }
    }
}
