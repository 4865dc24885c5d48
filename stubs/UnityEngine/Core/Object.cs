// Stand-in for UnityEngine.Object (Unity is not available here): names, instance ids, Instantiate as a deep copy, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public int GetInstanceID() => _id;

        public override string ToString() => name;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => _id;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>
        /// This does nothing in this stub. In Unity the object survives later scene loads, but here
        /// LoadScene destroys it along with every other root.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.AllInScene<T>(false).ToArray();

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, true, position, rotation);
    }

    // Copies what Unity would serialize: hierarchy, components and their serialized fields, with references inside the copy remapped.
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            GameObject clone = CreateTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            t.CopyLocal(source.transform);
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            Engine.Adopt(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true, source.transform is RectTransform);
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component comp in source.ComponentList)
            {
                if (comp is Transform) continue;
                Component copy = go.AttachSilently(comp.GetType());
                if (comp is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[comp] = copy;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CreateTree(child.gameObject, map);
                childCopy.transform.CopyLocal(child);
                childCopy.transform.AttachSilently(go.transform);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            // Arrays of arrays and lists of lists pass this test because the element check
            // recurses, whereas Unity's serializer does not serialize nested arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            // .NET types marked serializable, such as Dictionary, pass here, so cloning and
            // FillDefaults give such a field a new empty instance, whereas Unity's serializer
            // skips these fields.
            return t.IsSerializable;
        }

        // As Unity does, a serializable class without a parameterless constructor is made without calling a constructor.
        internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        private static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Array array)
            {
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                Type element = t.GetGenericArguments()[0];
                foreach (object item in list) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            if (t.IsValueType) return value;
            // The new instance takes the value's runtime type and the type argument is not used,
            // so a derived object stays derived. Without SerializeReference, Unity's serializer
            // stores such a field as its declared type.
            object instance = New(t);
            CopyFields(value, instance, map);
            return instance;
        }

        // Unity's serializer never leaves a serialized string, list, array or plain serializable class null.
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType)
                {
                    object instance = New(t);
                    FillDefaults(instance, depth + 1);
                    f.SetValue(target, instance);
                }
            }
        }
    }
}
