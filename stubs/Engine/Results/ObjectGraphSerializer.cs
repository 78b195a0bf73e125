// Stand-in for the engine's analysis result persistence (NDepend.Core.IOAndSerialization): the code
// model of an analysis (the NodeApplication and everything it reaches: the platform's node classes,
// source files, paths) is written as an object graph, field by field, and read back as the same
// graph. Only this program reads the files, so the format is its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace NDepend.Core.IOAndSerialization
{
    public static class ObjectGraphSerializer
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const byte Null = 0, Ref = 1, Str = 2, Prim = 3, Struct = 4;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (!s_Fields.TryGetValue(type, out var fields))
                {
                    var list = new List<FieldInfo>();
                    for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        list.AddRange(t.GetFields(FieldFlags).Where(f => !f.IsLiteral).OrderBy(f => f.Name, StringComparer.Ordinal));
                    }
                    fields = list.ToArray();
                    s_Fields.Add(type, fields);
                }
                return fields;
            }
        }

        /// <summary>Values that are not part of a model (code, threads, handles) are written as null.</summary>
        static bool IsSkipped(Type type) =>
            typeof(Delegate).IsAssignableFrom(type) || typeof(MemberInfo).IsAssignableFrom(type) || typeof(Assembly).IsAssignableFrom(type) ||
            typeof(Stream).IsAssignableFrom(type) || typeof(System.Threading.Tasks.Task).IsAssignableFrom(type) || typeof(System.Text.Encoding).IsAssignableFrom(type) ||
            type == typeof(IntPtr) || type == typeof(UIntPtr) || type.IsPointer || type.Namespace == "System.Threading" ||
            (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>));

        static bool IsPrimitive(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);

        static bool IsHashed(Type type) => type.IsGenericType &&
            (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>) ||
             type.GetGenericTypeDefinition() == typeof(SortedDictionary<,>) || type.GetGenericTypeDefinition() == typeof(SortedSet<>));

        static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        #region write
        public static void Save(object root, string filePath)
        {
            var types = new List<Type>();
            var typeIndex = new Dictionary<Type, int>();
            var objects = new List<object>();
            var ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
            var body = new MemoryStream();
            var w = new BinaryWriter(body);

            int TypeId(Type t)
            {
                if (!typeIndex.TryGetValue(t, out var i)) { i = types.Count; types.Add(t); typeIndex.Add(t, i); }
                return i;
            }
            int ObjectId(object o)
            {
                if (!ids.TryGetValue(o, out var i)) { i = objects.Count; objects.Add(o); ids.Add(o, i); }
                return i;
            }
            void WriteValue(object value)
            {
                if (value == null || IsSkipped(value.GetType())) { w.Write(Null); return; }
                var type = value.GetType();
                if (type == typeof(string)) { w.Write(Str); w.Write((string)value); return; }
                if (IsPrimitive(type)) { w.Write(Prim); w.Write(TypeId(type)); WritePrimitive(w, value); return; }
                if (type.IsValueType)
                {
                    w.Write(Struct); w.Write(TypeId(type));
                    foreach (var f in Fields(type)) WriteValue(f.GetValue(value));
                    return;
                }
                w.Write(Ref); w.Write(ObjectId(value));
            }

            ObjectId(root);
            for (int i = 0; i < objects.Count; i++)
            {
                var o = objects[i];
                var type = o.GetType();
                if (type.IsArray)
                {
                    var array = (Array)o;
                    foreach (var item in array) WriteValue(item);
                }
                else if (IsList(type) || IsHashed(type))
                {
                    var items = ((IEnumerable)o).Cast<object>().ToList();
                    w.Write(items.Count);
                    foreach (var item in items)
                    {
                        if (item != null && item.GetType().IsGenericType && item.GetType().GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                        {
                            WriteValue(item.GetType().GetProperty("Key").GetValue(item));
                            WriteValue(item.GetType().GetProperty("Value").GetValue(item));
                        }
                        else WriteValue(item);
                    }
                }
                else
                {
                    foreach (var f in Fields(type)) WriteValue(f.GetValue(o));
                }
            }

            using (var file = File.Create(filePath))
            using (var zip = new GZipStream(file, CompressionLevel.Fastest))
            using (var h = new BinaryWriter(zip))
            {
                // The object table is complete only now: the types, then each object's type (and array length).
                var headerTypes = objects.Select(o => TypeId(o.GetType())).ToList();
                h.Write(types.Count);
                foreach (var t in types) h.Write(t.AssemblyQualifiedName);
                h.Write(objects.Count);
                for (int i = 0; i < objects.Count; i++)
                {
                    h.Write(headerTypes[i]);
                    if (objects[i] is Array a) h.Write(a.Length);
                }
                h.Write(body.ToArray());
            }
        }

        static void WritePrimitive(BinaryWriter w, object value)
        {
            var type = value.GetType();
            if (type.IsEnum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(type));
            switch (value)
            {
                case bool v: w.Write(v); break;
                case byte v: w.Write(v); break;
                case sbyte v: w.Write(v); break;
                case char v: w.Write(v); break;
                case short v: w.Write(v); break;
                case ushort v: w.Write(v); break;
                case int v: w.Write(v); break;
                case uint v: w.Write(v); break;
                case long v: w.Write(v); break;
                case ulong v: w.Write(v); break;
                case float v: w.Write(v); break;
                case double v: w.Write(v); break;
                case decimal v: w.Write(v); break;
                case DateTime v: w.Write(v.ToBinary()); break;
                case TimeSpan v: w.Write(v.Ticks); break;
                case Guid v: w.Write(v.ToByteArray()); break;
            }
        }
        #endregion

        #region read
        public static object Load(string filePath)
        {
            using (var file = File.OpenRead(filePath))
            using (var zip = new GZipStream(file, CompressionMode.Decompress))
            using (var r = new BinaryReader(zip))
            {
                var types = new Type[r.ReadInt32()];
                for (int i = 0; i < types.Length; i++) types[i] = Type.GetType(r.ReadString(), throwOnError: true);
                var objects = new object[r.ReadInt32()];
                for (int i = 0; i < objects.Length; i++)
                {
                    var type = types[r.ReadInt32()];
                    objects[i] = type.IsArray ? Array.CreateInstance(type.GetElementType(), r.ReadInt32())
                        : IsList(type) || IsHashed(type) ? Activator.CreateInstance(type)
                        : RuntimeHelpers.GetUninitializedObject(type);
                }

                object ReadValue()
                {
                    switch (r.ReadByte())
                    {
                        case Null: return null;
                        case Str: return r.ReadString();
                        case Ref: return objects[r.ReadInt32()];
                        case Prim: return ReadPrimitive(r, types[r.ReadInt32()]);
                        default:
                            var type = types[r.ReadInt32()];
                            var boxed = RuntimeHelpers.GetUninitializedObject(type);
                            foreach (var f in Fields(type)) f.SetValue(boxed, ReadValue());
                            return boxed;
                    }
                }

                // Hashed collections are filled last, once every object they hold has its fields.
                var hashed = new List<KeyValuePair<object, List<object[]>>>();
                foreach (var o in objects)
                {
                    var type = o.GetType();
                    if (o is Array array)
                    {
                        for (int i = 0; i < array.Length; i++) array.SetValue(ReadValue(), i);
                    }
                    else if (IsList(type))
                    {
                        var list = (IList)o;
                        int count = r.ReadInt32();
                        for (int i = 0; i < count; i++) list.Add(ReadValue());
                    }
                    else if (IsHashed(type))
                    {
                        bool pairs = type.GetGenericArguments().Length == 2;
                        int count = r.ReadInt32();
                        var items = new List<object[]>();
                        for (int i = 0; i < count; i++) items.Add(pairs ? new[] { ReadValue(), ReadValue() } : new[] { ReadValue() });
                        hashed.Add(new KeyValuePair<object, List<object[]>>(o, items));
                    }
                    else
                    {
                        foreach (var f in Fields(type)) f.SetValue(o, ReadValue());
                    }
                }
                foreach (var kv in hashed.Where(kv => kv.Value.Count > 0))
                {
                    var add = kv.Key.GetType().GetMethods().First(m => m.Name == "Add" && m.GetParameters().Length == kv.Value.FirstOrDefault()?.Length);
                    foreach (var item in kv.Value) add.Invoke(kv.Key, item);
                }
                return objects.Length == 0 ? null : objects[0];
            }
        }

        static object ReadPrimitive(BinaryReader r, Type type)
        {
            var underlying = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
            object value;
            if (underlying == typeof(bool)) value = r.ReadBoolean();
            else if (underlying == typeof(byte)) value = r.ReadByte();
            else if (underlying == typeof(sbyte)) value = r.ReadSByte();
            else if (underlying == typeof(char)) value = r.ReadChar();
            else if (underlying == typeof(short)) value = r.ReadInt16();
            else if (underlying == typeof(ushort)) value = r.ReadUInt16();
            else if (underlying == typeof(int)) value = r.ReadInt32();
            else if (underlying == typeof(uint)) value = r.ReadUInt32();
            else if (underlying == typeof(long)) value = r.ReadInt64();
            else if (underlying == typeof(ulong)) value = r.ReadUInt64();
            else if (underlying == typeof(float)) value = r.ReadSingle();
            else if (underlying == typeof(double)) value = r.ReadDouble();
            else if (underlying == typeof(decimal)) value = r.ReadDecimal();
            else if (underlying == typeof(DateTime)) value = DateTime.FromBinary(r.ReadInt64());
            else if (underlying == typeof(TimeSpan)) value = new TimeSpan(r.ReadInt64());
            else value = new Guid(r.ReadBytes(16));
            return type.IsEnum ? Enum.ToObject(type, value) : value;
        }
        #endregion
    }
}
