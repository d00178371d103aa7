// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies and collision data as plain holders;
// Physics queries find nothing (there is no geometry). The host's frame loop integrates Rigidbody.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 centerOfMass;
        public float sleepVelocity = 0.14f;
        public float sleepAngularVelocity = 0.14f;
    }

    // A contact of a collision, as the host hands it to OnCollisionEnter/Stay.
    public struct ContactPoint
    {
        public Vector3 point;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    // Made by the host for OnCollisionEnter/Stay/Exit; gameObject defaults to the collider's.
    public class Collision
    {
        GameObject go;
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];

        public GameObject gameObject
        {
            get { return go != null ? go : collider != null ? collider.gameObject : null; }
            set { go = value; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            return false;
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
