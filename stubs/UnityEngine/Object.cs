// Stand-in for the Unity engine's UnityEngine.Object (no engine here): names, destroyed-equals-null,
// Destroy at the end of the frame, DontDestroyOnLoad, Instantiate (hierarchy copy by reflection), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        internal bool dying;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // the object goes at the end of the frame (after t seconds of scaled time when t > 0)
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (t > 0f)
            {
                Host.delayed.Add((obj, Time.now + t));
                return;
            }
            obj.dying = true;
            if (!Host.doomed.Contains(obj))
            {
                Host.doomed.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Any GameObject is marked, child or root, where Unity keeps only root objects and
                // warns for the others.
                go.kept = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, true, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Host.comps)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var c in Host.comps)
            {
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // --- Instantiate ---

        static T Clone<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)((Object)original).MemberwiseClone();
                copy.dying = false;
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = place ? position : source.transform.position;
            root.transform.localRotation = place ? rotation : source.transform.rotation;
            root.activeSelf = false;
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    var to = (Component)pair.Value;
                    if (from is Behaviour b)
                    {
                        ((Behaviour)to).enabled = b.enabled;
                    }
                    foreach (var field in CopiedFields(from.GetType()))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
            root.activeSelf = source.activeSelf;
            Host.SyncTree(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (c is Transform t)
                {
                    Transform ct = t is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform;
                    if (t is RectTransform rt)
                    {
                        ((RectTransform)ct).sizeDelta = rt.sizeDelta;
                    }
                    ct.localScale = t.localScale;
                    map[t] = ct;
                    continue;
                }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Host.Attach(copy, cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.SetParent(copy.transform, false);
                cg.transform.localPosition = child.localPosition;
                cg.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // the fields Unity would copy: every field of the engine's own components, the serialized
        // (public or [SerializeField]) fields of scripts
        static List<FieldInfo> CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    {
                        list.Add(f);
                    }
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object)
            {
                return map.TryGetValue(value, out var mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                // Every instance field is copied, private and [NonSerialized] ones included, where
                // Unity copies only the fields it serializes.
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            // Other reference values, such as a Dictionary in a public field, stay shared with the
            // original here, where Unity does not serialize them and leaves the clone's field as
            // the clone's own construction set it.
            return value;
        }
    }
}
