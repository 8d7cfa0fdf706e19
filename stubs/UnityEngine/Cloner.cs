// Stand-in for Unity's serializer as Instantiate and AddComponent use it: copies the serialized fields
// (public and [SerializeField]) of a hierarchy's components, pointing references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> made = new List<Component>();
            GameObject root = Build(source, null, map, made);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            foreach (Component c in made) CopyFields(c, map[c], map);
            root.Refresh();
            return root;
        }

        static GameObject Build(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> made)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform);
            go.active = source.activeSelf;
            go.tag = source.tag;
            Transform s = source.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (s is RectTransform) ((RectTransform)t).sizeDelta = ((RectTransform)s).sizeDelta;
            if (parent != null) t.Reparent(parent);
            map[source] = go;
            map[s] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                map[c] = go.Add(c.GetType());
                made.Add(c);
            }
            foreach (Transform child in s.children) Build(child.gameObject, t, map, made);
            return go;
        }

        internal static void FillEmpty(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (IsList(f.FieldType)) f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map));
        }

        /// <summary>
        /// Unlike Unity, this stub also copies public fields marked NonSerialized, and it accepts
        /// arrays of arrays and lists of lists, which Unity's serializer skips.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)) yield return f;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool Serializable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (value is Array)
            {
                Array a = (Array)value, b = Array.CreateInstance(value.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map), i);
                return b;
            }
            if (value is IList)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(Copy(item, map));
                return list;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
