// Stand-in for UnityEngine.Object: names, Unity's fake null for destroyed objects, Instantiate as a
// deep copy of an object with its children and components, Destroy at the end of the frame,
// DontDestroyOnLoad and FindObjectOfType(s) over the active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] int id = ++nextId;
        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object compares equal to null and converts to false, as in Unity.
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return !IsAlive(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, (position, rotation)); }

        // The object stays usable until the end of the frame.
        public static void Destroy(Object obj) { PlayerLoop.QueueDestroy(obj); }

        // Keeps the object's root (and so the whole hierarchy) through single scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in PlayerLoop.FindActive(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in PlayerLoop.FindActive(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        static Object Clone(Object original, (Vector3 pos, Quaternion rot)? place)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset (sprite, material, text...): a copy of its fields.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject go = CopyTree(source, map);
            go.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            // A root at the original's world place, or at the one given.
            go.transform.localPosition = place.HasValue ? place.Value.pos : source.transform.position;
            go.transform.localRotation = place.HasValue ? place.Value.rot : source.transform.rotation;
            if (go.activeInHierarchy) PlayerLoop.Activate(go);
            return map[original];
        }

        // The copies are made without messages; Awake/OnEnable run once the whole copy is filled in.
        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.activeSelfField = source.activeSelfField;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Copies what Unity serializes: public fields of game types (every
        // field not marked [NonSerialized] for the stand-in's own types). References to objects of
        // the copied hierarchy are pointed at their copies.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic) continue;
                    if (TryCopy(f.GetValue(from), map, depth, out object value)) f.SetValue(to, value);
                }
            }
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o) { if (map.TryGetValue(o, out Object mapped)) copy = mapped; return true; }
            if (depth > 10) return false;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object item)) result.SetValue(item, i);
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                    list.Add(TryCopy(element, map, depth + 1, out object item) ? item : null);
                copy = list;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return false;
            copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map, depth + 1);
            return true;
        }
    }
}
