// Unity stand-in: Transform, the hierarchy and local/world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting parent keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
            }
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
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

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Scales by lossyScale and then applies the world rotation. Unity uses the full
        /// local-to-world matrix instead, so the results differ once a rotated ancestor has a
        /// non-uniform scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        // A direct child by name (or a path of names), active or not.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (var child in t.children)
                    if (child.name == part && !child.IsDead) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        internal bool IsChildOf(Transform ancestor)
        {
            for (Transform t = this; t != null; t = t.parentTransform) if (t == ancestor) return true;
            return false;
        }
    }
}
