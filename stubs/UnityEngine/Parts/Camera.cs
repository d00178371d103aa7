// Stand-in for the Unity engine (UnityEngine): Camera, its projection and view matrices and viewport mapping.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public int eventMask = -1;
        public bool layerCullSpherical;
        public float[] layerCullDistances = new float[32];

        float aspectValue;
        bool aspectSet;
        Matrix4x4 projectionValue;
        bool projectionSet;

        // The camera the frame loop is rendering with now (null outside rendering).
        public static Camera current { get; internal set; }

        // Width over height; the screen's unless set.
        public float aspect
        {
            get { return aspectSet ? aspectValue : Screen.width / (float)Screen.height; }
            set { aspectValue = value; aspectSet = true; }
        }

        // OpenGL-style projection from fieldOfView/aspect/clip planes (or orthographicSize); once set, the set matrix stays.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionSet) return projectionValue;
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { projectionValue = value; projectionSet = true; }
        }

        // World to camera space; the camera looks down -z in camera space.
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        // x, y in 0..1 across the view; z is the depth in world units along the camera's forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(c);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -c.z);
        }

        // The world point at viewport x, y (0..1) and distance z in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            Vector3 a = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
            Vector3 b = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
            Vector3 p = a + (b - a) * ((-position.z - a.z) / (b.z - a.z));
            return cameraToWorldMatrix.MultiplyPoint(p);
        }
    }
}
