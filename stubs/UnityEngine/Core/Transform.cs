// Stand-in for the Unity engine (UnityEngine): Transform, the position/rotation/scale hierarchy of GameObjects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                // keeps the world pose
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
                Vector3 ps = value is null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                Engine.Refresh(gameObject);
            }
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        // Re-links without keeping the world pose or sending messages.
        internal void Attach(Transform parent)
        {
            if (!(m_parent is null)) m_parent.children.Remove(this);
            m_parent = parent;
            if (!(parent is null)) parent.children.Add(this);
        }

        public Vector3 position
        {
            get { return m_parent is null ? localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = m_parent is null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent is null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale => m_parent is null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return m_parent is null ? m : m_parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Transform root => m_parent is null ? this : m_parent.root;
        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException from the list here, while Unity
        /// throws UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
        public Vector3 InverseTransformPoint(Vector3 position) => worldToLocalMatrix.MultiplyPoint3x4(position);
    }
}
