// Stand-in for the Unity engine (UnityEngine): the blank prefab for missing art, a GameObject with one script whose serialized Component and GameObject fields hold blank children; and the empty values (strings, lists, serializable classes) that serialized data holds when loaded.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class BlankPrefab
    {
        const int kDepth = 3;

        internal static GameObject Make(Type script)
        {
            bool making = GameObject.sMakingTemplate;
            GameObject.sMakingTemplate = true;
            try
            {
                GameObject go = new GameObject(script.Name);
                Fill(go.AddComponent(script), go.transform, 1);
                return go;
            }
            finally { GameObject.sMakingTemplate = making; }
        }

        // As the engine loads serialized data: strings are empty, arrays and lists empty, serializable classes made
        // (and those in lists filled too); in a prefab (owner given) each empty field of a component or GameObject
        // type is bound to the nearest child of that name, or gets a new child named after the field.
        internal static void Fill(object target, Transform owner, int depth)
        {
            foreach (FieldInfo f in Serialization.Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                bool plain = !typeof(Object).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
                if (v != null)
                {
                    if (plain && depth < kDepth) Fill(v, owner, depth + 1);
                    else if (v is IList list && depth < kDepth)
                        foreach (object x in list)
                            if (x != null && !(x is Object) && x.GetType().IsClass && x.GetType().IsDefined(typeof(SerializableAttribute), false)) Fill(x, null, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (plain && depth < kDepth)
                {
                    object obj = Serialization.Create(t);
                    Fill(obj, owner, depth + 1);
                    f.SetValue(target, obj);
                }
                else if (owner != null && (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)))
                {
                    Transform named = Named(owner, f.Name);
                    GameObject child = named != null ? named.gameObject : new GameObject(f.Name);
                    if (named == null) child.transform.SetParent(owner, false);
                    if (t == typeof(GameObject)) { f.SetValue(target, child); continue; }
                    Component part = child.GetComponent(t);
                    bool made = part == null;
                    if (made) part = child.AddComponent(t);
                    f.SetValue(target, part);
                    if (made && depth < kDepth && part is MonoBehaviour) Fill(part, child.transform, depth + 1);
                }
            }
        }

        // The nearest object under owner with that name, as a prefab's field is bound to the child made for it.
        static Transform Named(Transform owner, string name)
        {
            var queue = new System.Collections.Generic.Queue<Transform>();
            queue.Enqueue(owner);
            while (queue.Count > 0)
            {
                foreach (Transform c in queue.Dequeue().m_Children)
                {
                    if (c.name == name) return c;
                    queue.Enqueue(c);
                }
            }
            return null;
        }
    }
}
