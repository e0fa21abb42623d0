// Stand-in for Unity's Transform and RectTransform: hierarchy, positions, scale and angles (2D
// enough for the project's UI: world values add the parents' offsets and multiply their scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent => _parent;
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => Children.Count;

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            var world = position;
            _parent?.Children.Remove(this);
            _parent = parent;
            _parent?.Children.Add(this);
            if (worldPositionStays)
                position = world;
            if (!_destroyed && was != gameObject.activeInHierarchy)
                PropagateActive(!was);
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            // Parents' rotation is not applied, unlike Unity, so a child of a rotated parent sits
            // where it would under an unrotated one.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null)
                    localPosition = value;
                else
                {
                    var s = _parent.lossyScale;
                    var d = value - _parent.position;
                    localPosition = new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
                }
            }
        }

        public Vector3 eulerAngles
        {
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localEulerAngles += axis * angle;
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<Transform> Subtree(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
                yield break;
            yield return this;
            foreach (var child in Children.ToArray())
                foreach (var t in child.Subtree(includeInactive))
                    yield return t;
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on the subtree whose activity just changed.</summary>
        internal void PropagateActive(bool active)
        {
            foreach (var t in Subtree(true).ToArray())
                if (t.gameObject.activeInHierarchy == active)
                    foreach (var c in t.gameObject._components.ToArray())
                        c.SetLive(active);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition;
    }
}
