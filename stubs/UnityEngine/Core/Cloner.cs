// Stand-in for the Unity engine (UnityEngine): Instantiate, copying a GameObject tree with its components and their serialized fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Serialization.Create(original.GetType());
                    Serialization.CopyFields(original, copy, null, false);
                    ((ScriptableObject)copy).Created();
                }
                else copy = original.ShallowCopy();
                copy.m_Destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool making = GameObject.sMakingTemplate;
            GameObject.sMakingTemplate = false;
            GameObject root;
            try { root = CopyTree(srcGo, map); }
            finally { GameObject.sMakingTemplate = making; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    Serialization.CopyFields(c, pair.Value, map, !(c is MonoBehaviour));
            root.name = srcGo.name + "(Clone)";

            Transform tr = root.transform, src = srcGo.transform;
            tr.position = src.position;
            tr.rotation = src.rotation;
            if (root.activeInHierarchy) root.ActivationChanged(true);
            return original is GameObject ? root : map[original];
        }

        // New objects and components in the same shape, not yet awake.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            Transform st = src.transform, tr = go.transform;
            tr.localPosition = st.localPosition;
            tr.localRotation = st.localRotation;
            tr.localScale = st.localScale;
            map[src] = go;
            map[st] = tr;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cgo = CopyTree(child.m_GameObject, map);
                cgo.transform.m_Parent = tr;
                tr.m_Children.Add(cgo.transform);
            }
            return go;
        }
    }
}
