// Stand-in for Unity's Instantiate: copies a GameObject's hierarchy and its components' serialized fields,
// re-pointing references that lead inside the copied hierarchy; runtime (non-serialized) state starts fresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3 pos, Quaternion rot, bool hasParent = false, bool hasPose = false)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            bool wasLoading = Runtime.Loading, wasAssets = Runtime.CreatingAssets;
            Runtime.Loading = true; Runtime.CreatingAssets = false;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            try
            {
                copy = CopyObject(srcGo, map);
                copy.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
                var t = copy.transform;
                if (hasParent) t.SetParent(parent, worldPositionStays);
                if (hasPose) { t.position = pos; t.rotation = rot; }
                else if (!hasParent) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            }
            finally { Runtime.Loading = wasLoading; Runtime.CreatingAssets = wasAssets; }
            if (!wasLoading) foreach (var mb in copy.GetComponentsInChildren<MonoBehaviour>(true)) Runtime.Refresh(mb);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            var st = src.transform;
            if (st is RectTransform srt)
            {
                var rt = new RectTransform { m_GameObject = dst, sizeDelta = srt.sizeDelta, anchorMin = srt.anchorMin, anchorMax = srt.anchorMax, pivot = srt.pivot };
                dst.m_Components[0] = rt;
            }
            var dt = dst.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            map[st] = dt;
            foreach (var c in src.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                dst.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st) CopyObject(child.gameObject, map).transform.SetParent(dt, false);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsNotSerialized || f.IsInitOnly && !engine) continue;
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        // As Unity's serializer does for a new component: serialized fields that hold nothing get an empty value
        // (strings, arrays, lists, serializable classes), never null.
        internal static void InitSerialized(object obj, int depth = 0)
        {
            // Nested serializable classes are filled only down to depth 7, eight levels in all,
            // while Unity's serializer reports its depth limit at ten.
            if (depth > 7) return;
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)) continue;
                    if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                    var ft = f.FieldType;
                    object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
                    if (!(v is string) && !(v is IEnumerable)) InitSerialized(v, depth + 1);
                    f.SetValue(obj, v);
                }
        }

        // As Unity's serializer does, a class with no parameterless constructor is made without running one.
        static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute));
            return t.IsDefined(typeof(SerializableAttribute)) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map), i);
                return na;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map));
                return nl;
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return v;
            if (!type.IsDefined(typeof(SerializableAttribute))) return v;
            var copy = New(type);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
