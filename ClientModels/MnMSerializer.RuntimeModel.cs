using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;
using ProtoBuf.Meta;

using System;
using System.Collections.Generic;
using System.Reflection;

public sealed partial class MnMSerializer : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// The types this model serializes, filled by the static constructor. A type that is not in
    /// it is not expected: serializing or deserializing it at the top level throws.
    /// </summary>
    private static readonly Dictionary<Type, int> knownTypes;

    /// <summary>
    /// A type in the table gets the runtime model's key for it (see Runtime), so that keys coming
    /// from the top-level calls and from nested members mean the same type.
    /// </summary>
    protected override int GetKeyImpl(Type key)
    {
        return knownTypes.ContainsKey(key) ? Runtime.Keys[key] : -1;
    }

    /// <summary>
    /// Every type is written from its contract's attributes by the runtime model below.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        Runtime.Serialize(key, value, dest);
    }

    /// <summary>
    /// GameDataModel goes through its precompiled Read, which merges into a passed-in instance;
    /// every other type is read from its contract's attributes by the runtime model below.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        if (key == Runtime.Keys[typeof(GameDataModel)])
            return Read((GameDataModel)value, source);
        return Runtime.Deserialize(key, value, source);
    }

    /// <summary>
    /// Reads one element of a type that has no precompiled Read (those that Read(GameDataModel,
    /// ProtoReader) calls), from its contract's attributes. The reader is already limited to the
    /// element's bytes.
    /// </summary>
    private static T Read<T>(T instance, ProtoReader source) where T : class
    {
        return (T)Runtime.Deserialize(Runtime.Keys[typeof(T)], instance, source);
    }

    /// <summary>
    /// protobuf-net's runtime model, built from the [ProtoContract]/[ProtoMember] attributes of the
    /// table's types. Nested members are written and read through the writer's and reader's
    /// model, which is this one, with the runtime model's keys; so this model hands every key on
    /// unchanged, and its own key for a table type is the runtime model's key (Keys). The runtime
    /// model's key-based Serialize and Deserialize are protected, so they are bound once by
    /// reflection.
    /// </summary>
    private static class Runtime
    {
        private static readonly RuntimeTypeModel model = TypeModel.Create();

        internal static readonly Dictionary<Type, int> Keys = Build();

        internal static readonly Action<int, object, ProtoWriter> Serialize =
            (Action<int, object, ProtoWriter>)Bind(typeof(Action<int, object, ProtoWriter>), "Serialize",
                typeof(int), typeof(object), typeof(ProtoWriter));

        internal static readonly Func<int, object, ProtoReader, object> Deserialize =
            (Func<int, object, ProtoReader, object>)Bind(typeof(Func<int, object, ProtoReader, object>), "Deserialize",
                typeof(int), typeof(object), typeof(ProtoReader));

        /// <summary>
        /// Adds every table type; adding one may add the types of its members first, so the keys
        /// are read back afterwards. The runtime model only appends, so they stay valid.
        /// </summary>
        private static Dictionary<Type, int> Build()
        {
            foreach (Type type in knownTypes.Keys)
            {
                if (!model.IsDefined(type))
                    model.Add(type, true);
            }

            Dictionary<Type, int> keys = new Dictionary<Type, int>(knownTypes.Count);
            int key = 0;
            foreach (MetaType metaType in model.GetTypes())
            {
                if (knownTypes.ContainsKey(metaType.Type))
                    keys[metaType.Type] = key;
                key++;
            }
            return keys;
        }

        private static Delegate Bind(Type delegateType, string name, params Type[] parameterTypes)
        {
            MethodInfo method = typeof(TypeModel).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, parameterTypes, null);
            return Delegate.CreateDelegate(delegateType, model, method);
        }
    }
}
