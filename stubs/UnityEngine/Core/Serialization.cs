// Stand-in for the Unity engine (UnityEngine): the serialized fields of a script or asset (public and [SerializeField]), read from JSON and copied by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, bool), FieldInfo[]> sFields = new Dictionary<(Type, bool), FieldInfo[]>();

        // The fields the engine serializes; allFields takes every instance field (the engine's own components).
        internal static FieldInfo[] Fields(Type type, bool allFields = false)
        {
            if (sFields.TryGetValue((type, allFields), out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(kFlags))
                {
                    if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (allFields || f.IsPublic || HasSerializeField(f)) list.Add(f);
                }
            }
            return sFields[(type, allFields)] = list.ToArray();
        }

        static bool HasSerializeField(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(true))
                if (a.GetType().Name.StartsWith("SerializeField")) return true;
            return false;
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(kFlags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static Type ListElement(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        // Object references that a file names by path, resolved once the whole prefab is built: a child of the
        // prefab by its path from the root, else a resource by its Resources path. Null outside a prefab.
        [ThreadStatic] internal static List<(Action<object> set, string path, Type type)> sPending;

        // Sets the target's serialized fields from a JSON object with the same names (a [field: SerializeField]
        // property by the property's name).
        internal static void Populate(object target, JsonElement json)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                string name = f.Name[0] == '<' ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
                if (!json.TryGetProperty(name, out JsonElement v)) continue;
                if (v.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(f.FieldType)) Refer(x => f.SetValue(target, x), v.GetString(), f.FieldType);
                else f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
            }
        }

        static void Refer(Action<object> set, string path, Type type)
        {
            if (sPending != null) sPending.Add((set, path, type));
            else set(Resolve(null, path, type));
        }

        // What a path names: a child of root (a component of the field's type on it, added if the child lacks
        // it), else the resource.
        internal static Object Resolve(Transform root, string path, Type type)
        {
            Transform t = root == null ? null : path == "." ? root : root.Find(path);
            if (t != null)
            {
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                if (typeof(Component).IsAssignableFrom(type)) return t.GetComponent(type) ?? (type.IsAbstract ? null : t.gameObject.AddComponent(type));
            }
            Object asset = Resources.Load(path, type);
            if (asset == null) Debug.LogWarning("Missing reference " + path + " (" + type.Name + ")");
            return asset;
        }

        // A JSON value read as the given type; a plain value goes through the type's implicit conversion when it has one.
        internal static object Read(JsonElement e, Type t, object existing = null)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, System.Globalization.CultureInfo.InvariantCulture);
                return t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? Convert.ChangeType(e.GetDouble(), t) : Convert.ChangeType(e.GetInt64(), t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (e.ValueKind == JsonValueKind.Array)
            {
                Type elem = t.IsArray ? t.GetElementType() : ListElement(t);
                if (elem == null) return existing;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, elem));
                IList result = list;
                if (t.IsArray)
                {
                    result = Array.CreateInstance(elem, list.Count);
                    list.CopyTo((Array)result, 0);
                }
                if (typeof(Object).IsAssignableFrom(elem))
                {
                    int i = 0;
                    foreach (JsonElement x in e.EnumerateArray())
                    {
                        int at = i++;
                        if (x.ValueKind == JsonValueKind.String) Refer(v => result[at] = v, x.GetString(), elem);
                    }
                }
                return result;
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                object obj = existing ?? Create(t);
                Populate(obj, e);
                return obj;
            }
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "op_Implicit" || m.ReturnType != t) continue;
                Type from = m.GetParameters()[0].ParameterType;
                if (from == typeof(string) || from.IsPrimitive) return m.Invoke(null, new[] { Read(e, from) });
            }
            return existing;
        }

        // Copies the serialized fields of one object onto another, re-pointing references found in the map.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool allFields)
        {
            foreach (FieldInfo f in Fields(from.GetType(), allFields))
            {
                object v = Copy(f.GetValue(from), map, 0, allFields, out bool ok);
                if (ok) f.SetValue(to, v);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth, bool allFields, out bool ok)
        {
            ok = true;
            // A null field stays null in the copy here; Unity does not keep null for a field of a
            // [Serializable] class, list or array type, and gives the copy a default-built
            // instance or an empty collection.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 10) { ok = false; return null; }
            if (v is Array arr && arr.Rank == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map, depth + 1, allFields, out _), i);
                return copy;
            }
            Type elem = ListElement(t);
            if (elem != null)
            {
                IList src = (IList)v, list = (IList)Activator.CreateInstance(t);
                foreach (object x in src) list.Add(Copy(x, map, depth + 1, allFields, out _));
                return list;
            }
            // A struct is copied as a whole, so lists or class instances inside it are shared with
            // the original; Unity serializes the fields of a [Serializable] struct, so the copy
            // gets collections of its own.
            if (t.IsValueType) return v;
            if (!allFields && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t))
            {
                object copy = Create(t);
                foreach (FieldInfo f in Fields(t))
                {
                    object x = Copy(f.GetValue(v), map, depth + 1, false, out bool fok);
                    if (fok) f.SetValue(copy, x);
                }
                return copy;
            }
            if (allFields) return v;
            ok = false;
            return null;
        }
    }
}
