// Stand-in for UnityEngine.GameObject (Unity is not available here): components, active state, layer, tag, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        internal readonly bool isAsset;
        internal bool adopted;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { Engine.Adopt(this); }

        public GameObject(string name, params Type[] components) : this(name, false, components.Contains(typeof(RectTransform)))
        {
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AttachSilently(t);
            Engine.Adopt(this);
        }

        internal GameObject(string name, bool silent, bool rect)
        {
            this.name = name;
            isAsset = Engine.BuildingAssets;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            _components.Add(t);
        }

        internal IReadOnlyList<Component> ComponentList => _components;

        public Transform transform => (Transform)_components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept here, whereas Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string t) => tag == t;

        internal bool InScene => adopted && !destroyed;

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            if (InScene) Engine.ActiveChanged(this, before);
        }

        internal Component AttachSilently(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in req.Types)
                {
                    if (needed != null && GetComponent(needed) == null) AttachSilently(needed);
                }
            }
            if (typeof(RectTransform).IsAssignableFrom(type) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.gameObject = this;
                rect.ReplaceTransform(transform);
                _components[0] = rect;
                return rect;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Cloner.FillDefaults(component);
            _components.Add(component);
            return component;
        }

        public Component AddComponent(Type type)
        {
            int before = _components.Count;
            Component c = AttachSilently(type);
            if (InScene) foreach (Component added in _components.Skip(before).ToList()) Engine.ComponentAdded(added);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal void RemoveComponent(Component c) => _components.Remove(c);

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => _components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public Component GetComponent(string typeName) => _components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == typeName);

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform)
                foreach (GameObject go in child.gameObject.SelfAndDescendants())
                    yield return go;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return SelfAndDescendants().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// This stub also searches inactive objects on the way up, whereas Unity's form without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Engine.Roots.Where(r => r.name == parts[0] && r.activeInHierarchy))
                {
                    Transform found = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return Engine.Roots.SelectMany(r => r.SelfAndDescendants()).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.Roots.SelectMany(r => r.SelfAndDescendants()).FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }
}
