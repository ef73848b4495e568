// Stand-in for Unity's Transform and RectTransform (not Unity's code). World position is the
// parent's position plus the parent's scale times the local position; rotation is stored only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent/child tree in which world position and scale are composed from local values
    /// up the chain. SetParent keeps world values when asked and tells Engine when the
    /// active-in-hierarchy state changes. RectTransform derives its corners and hit box from
    /// sizeDelta.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root object gives 0 here; Unity returns its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set => localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        // A zero scale leaves that axis undivided, so a position under a shrunken parent stays finite.
        static Vector3 Divide(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0 ? v.x : v.x / s.x, s.y == 0 ? v.y : v.y / s.y, s.z == 0 ? v.z : v.z / s.z);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (p != null && p.go.isAsset != go.isAsset) Engine.SetAsset(go, p.go.isAsset);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive && Engine.Live(go))
            {
                if (isActive) Engine.Activate(go);
                else Engine.Deactivate(go);
            }
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Unity translates along the object's own axes by default; here the vector is added in
        /// world space, since rotation is not applied.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal virtual void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            localRotation = old.localRotation;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var c in children) c.parentTransform = this;
        }
    }

    /// <summary>
    /// The box of a RectTransform is sizeDelta around its position (anchors and pivot at the
    /// centre), so offsetMin/offsetMax are its lower-left and upper-right corners in local space.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 offsetMin
        {
            get => (Vector2)localPosition - sizeDelta / 2;
            set => SetCorners(value, offsetMax);
        }

        public Vector2 offsetMax
        {
            get => (Vector2)localPosition + sizeDelta / 2;
            set => SetCorners(offsetMin, value);
        }

        void SetCorners(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            Vector2 centre = (min + max) / 2;
            localPosition = new Vector3(centre.x, centre.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal bool Contains(Vector2 point)
        {
            Vector3 p = position, s = lossyScale;
            float hw = Math.Abs(sizeDelta.x * s.x) / 2, hh = Math.Abs(sizeDelta.y * s.y) / 2;
            return point.x >= p.x - hw && point.x <= p.x + hw && point.y >= p.y - hh && point.y <= p.y + hh;
        }
    }
}
