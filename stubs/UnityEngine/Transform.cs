// Stand-in for the Unity engine's Transform: position, scale and rotation in a parent chain, and
// the child list. Positions combine through the parents' scale; rotation is kept but turns nothing
// but the direction vectors.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Vector3 worldScale = lossyScale;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                EngineHost.Reparented(gameObject);
                position = worldPosition;
                localScale = Divide(worldScale, ParentScale);
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        private Vector3 ParentScale { get { return _parent == null ? Vector3.one : _parent.lossyScale; } }

        public Vector3 lossyScale { get { return Vector3.Scale(ParentScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        /// <summary>A direct child with that name, active or not.</summary>
        public Transform FindChild(string name)
        {
            // Only a direct child's exact name matches here, whereas Unity's FindChild also takes
            // a slash-separated path down the hierarchy.
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToList())
            {
                foreach (Transform t in child.SelfAndDescendants()) yield return t;
            }
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
