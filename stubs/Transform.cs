// Stand-in for the engine's Transform: parent/child hierarchy with local and world position,
// rotation and scale (parent TRS composed, rotation ignored for scale), Translate/Rotate, Space.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public override Transform transform => this;

        public Transform parent
        {
            get => parentRaw;
            set
            {
                if (value is object && value.destroyed) value = null;
                if (ReferenceEquals(value, parentRaw)) return;
                if (value is object && value.IsChildOf(this))
                    throw new System.InvalidOperationException("Cannot parent a transform under itself or its descendant");
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                bool wasActive = gameObject.activeInHierarchy;
                parentRaw?.children.Remove(this);
                parentRaw = value;
                value?.children.Add(this);
                rotation = wr;
                position = wp;
                localScale = value is null ? ws : Divide(ws, value.lossyScale);
                Engine.ActivityChanged(gameObject, wasActive);
            }
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        /// <summary>
        /// A child turned 90 degrees about z under a parent scaled (2, 1, 1) reports about (1, 2,
        /// 1) in the engine but (2, 1, 1) here.
        /// </summary>
        public Vector3 lossyScale => parentRaw is null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale);

        public Vector3 position
        {
            get => parentRaw is null ? localPosition : parentRaw.TransformPoint(localPosition);
            set => localPosition = parentRaw is null ? value : parentRaw.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRaw is null ? localRotation : parentRaw.rotation * localRotation;
            set => localRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }

        // True for the transform itself and for any of its descendants.
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t is object; t = t.parentRaw) if (ReferenceEquals(t, p)) return true;
            return false;
        }
    }
}
