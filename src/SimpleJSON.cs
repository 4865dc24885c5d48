using System.CodeDom.Compiler;
using System;
using System.Diagnostics.CodeAnalysis;

namespace SimpleJson2
{
    [GeneratedCode("simple-json", "1.0.0")]
    [SuppressMessage("ReSharper", "UnusedVariable")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    [SuppressMessage("ReSharper", "EmptyNamespace")]
    [SuppressMessage("ReSharper", "CheckNamespace")]
    [SuppressMessage("ReSharper", "ConvertToConstant.Local")]
    [SuppressMessage("ReSharper", "PartialMethodWithSinglePart")]
    // interface for custom serialization
    //   TrySerializeNonPrimitiveObject() : require serialize
    //   DeserializeObject()              : require deserialize
    public interface IJsonSerializerStrategy
    {
        bool TrySerializeNonPrimitiveObject(object input, out object output);
        object DeserializeObject(object value, Type type);
    }

}
