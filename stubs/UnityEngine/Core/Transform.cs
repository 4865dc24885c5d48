// Stand-in for UnityEngine.Transform and RectTransform (Unity is not available here): a parent/child hierarchy with real math.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Nothing in this stub ever sets this flag, unlike Unity, which sets it whenever the
        /// transform changes.
        /// </summary>
        public bool hasChanged { get; set; }

        internal void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
            if (this is RectTransform to && from is RectTransform rf) to.CopyRect(rf);
        }

        internal void ReplaceTransform(Transform old)
        {
            CopyLocal(old);
            _parent = old._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            foreach (Transform child in old._children) { child._parent = this; _children.Add(child); }
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        /// <summary>
        /// This multiplies the scales along the parent chain and ignores rotation, unlike Unity,
        /// where rotated parents can skew the result.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        // Its columns are the local axes and origin in world space.
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Vector3 x = TransformVector(Vector3.right), y = TransformVector(Vector3.up), z = TransformVector(Vector3.forward), o = position;
                return new Matrix4x4(new Vector4(x.x, x.y, x.z, 0f), new Vector4(y.x, y.y, y.z, 0f), new Vector4(z.x, z.y, z.z, 0f), new Vector4(o.x, o.y, o.z, 1f));
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 d = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(d.x, localScale.x), Div(d.y, localScale.y), Div(d.z, localScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        public void Translate(Vector3 d) => position += rotation * d;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Vector3 target) => LookAt(target, Vector3.up);

        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            Vector3 d = target - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void LookAt(Transform target) => LookAt(target.position);

        internal void AttachSilently(Transform newParent)
        {
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            Vector3 p = position;
            Quaternion r = rotation;
            Vector3 s = lossyScale;
            bool before = gameObject.activeInHierarchy;
            AttachSilently(newParent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            if (gameObject.InScene) Engine.ActiveChanged(gameObject, before);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current._children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string path) => Find(path);

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t._parent) if (t == other) return true;
            return false;
        }

        /// <summary>
        /// A root always gives 0 here, unlike Unity, which gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root is left where it is in this stub, unlike Unity, which reorders the scene's
            // root objects.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void DetachChildren()
        {
            foreach (Transform child in _children.ToList()) child.SetParent(null);
        }
    }
}
