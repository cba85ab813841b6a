// Stand-in for the Unity engine: a plain replacement with only the members this project calls.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// World position is the parent's position plus the parent's rotation applied to the local
    /// position; scale does not enter it.
    /// </summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        private Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

        /// <summary>
        /// With worldPositionStays the world position is kept; otherwise the local values are.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays) {
            Vector3 worldPosition = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) {
                position = worldPosition;
            }
        }

        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation) {
            this.localPosition = localPosition;
            this.localRotation = localRotation;
        }
    }

    public class RectTransform : Transform {
    }
}
