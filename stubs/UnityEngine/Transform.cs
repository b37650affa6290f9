// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, local values composed
// through the parents into world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index outside the children throws the list's ArgumentOutOfRangeException here, where
        /// Unity throws its own exception for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Enumerates a copy, so children added or moved away during the loop don't change what is
        /// visited, unlike Unity, which walks the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        // worldPositionStays keeps the world position, rotation and scale; otherwise the local
        // values are kept. Moving under an inactive or active parent calls OnDisable/OnEnable.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform)) return;
            Vector3 pos = position, scale = lossyScale;
            int scene = root.gameObject.sceneHandle;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            else gameObject.sceneHandle = scene;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive && !nowActive) PlayerLoop.Deactivate(gameObject);
            else if (!wasActive && nowActive) PlayerLoop.Activate(gameObject);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // Unity 5's name for Find: a child name, or a path of names ("Graphics/Pines").
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children) if (child.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation; Unity's lossyScale takes a
        /// rotated parent's non-uniform scale into account, so the two differ there.
        /// </summary>
        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        // Both in the object's own axes, as Unity does by default.
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
    }

    // A Transform with a size. Anchors and pivot sit at the centre, so anchoredPosition is the
    // local x/y and rect is the sizeDelta around the centre.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-0.5f * sizeDelta.x, -0.5f * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
