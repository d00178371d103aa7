/*
 * Predicts where an object dropped from rack would land and moves pointer there every physics
 * step. It takes the aircraft velocity from a PlaneState found on Start, solves the fall time to
 * the plane y = height, applies per-step horizontal drag in closed form, then refines the point
 * with a raycast against mask along the impact direction. distanceIndicator gets the
 * rack-to-impact distance as a fraction of distanceTreshold.
 */
using UnityEngine;

public class TrajectorySimulation : MonoBehaviour
{
    private const float cos1 = 0.9998477f;

    public Transform pointer;

    public Transform rack;

    private PlaneState plane;

    public LayerMask mask;
    
    private RaycastHit hit;

    private Vector3 segDiff;
    
    private float _segmentScale;

    private Vector3 segment;

    private Vector3 segVelocity;

    public float height;

    public AlphaIndicator distanceIndicator;

    public int segmentCount = 400;

    public float segmentScale = 10f;

    public float lowSegmentScale = 2.5f;

    public int minSegmentCount = 5;

    public float drag = 0.01f;

    public float mul = 1f;

    public float distanceTreshold = 100f;

    private void FixedUpdate()
    {
        this.simulatePath();
    }

    private void Start()
    {
        // When several PlaneState components are enabled, the last one wins.
        foreach (PlaneState planeState in gameObject.GetComponents<PlaneState>())
        {
            if (planeState.enabled)
            {
                this.plane = planeState;
            }
        }
    }

    private void simulatePath()
    {
        this.segment = this.rack.position;
        this.segVelocity = this.plane.getSpeed();
        Vector3 horizontal = this.segVelocity;
        horizontal.y = 0f;
        Vector3 vertical = this.segVelocity;
        vertical.x = 0f;
        vertical.z = 0f;
        // Fall time solves y0 + vy*t + g*t^2/2 = height, over the height above the target plane.
        float halfGravity = Physics.gravity.y * 0.5f;
        float heightAbove = this.segment.y - this.height;
        // Quadratic with a = g/2, b = vertical speed, c = height above the plane; it goes negative
        // only when the plane can't be reached, as when the rack is already below it.
        float discriminant = vertical.y * vertical.y - 4f * halfGravity * heightAbove;
        if (discriminant < 0f)
        {
            // With no real fall time the pointer stays where it was and the indicator shows 0.
            this.distanceIndicator.updateState(0f);
        }
        else
        {
            float root1 = (-vertical.y - Mathf.Sqrt(discriminant)) / (2f * halfGravity);
            float root2 = (-vertical.y + Mathf.Sqrt(discriminant)) / (2f * halfGravity);
            // The later root is the future crossing: vy 0 and 100 units above with g = -9.81 give
            // a discriminant of 1962, roots of about ±4.515, and 4.515 seconds is chosen.
            float fallTime = Mathf.Max(root1, root2);
            this.segment.y = this.segment.y + vertical.y * fallTime + Physics.gravity.y * fallTime * fallTime * 0.5f;
            // Truncation counts only whole physics steps of drag.
            int steps = (int)(fallTime / BulletTime.fixedDeltaTime);
            // Closed form of summing v·(1-drag)^k·dt over the steps: with drag 0.01 and 100 steps,
            // (0.366 - 1) / ln 0.99 ≈ 63.1, so the object covers about 63 steps' worth of distance
            // instead of 100.
            this.segment.x = this.segment.x + horizontal.x * (Mathf.Pow(1f - this.drag, steps) - 1f) / Mathf.Log(1f - this.drag) * BulletTime.fixedDeltaTime;
            this.segment.z = this.segment.z + horizontal.z * (Mathf.Pow(1f - this.drag, steps) - 1f) / Mathf.Log(1f - this.drag) * BulletTime.fixedDeltaTime;
            vertical.y += Physics.gravity.y * fallTime;
            // The horizontal speed decays by the same factor it had after all steps, giving the
            // impact direction.
            horizontal.x *= Mathf.Pow(1f - this.drag, steps);
            horizontal.z *= Mathf.Pow(1f - this.drag, steps);
            Vector3 impactVelocity = vertical + horizontal;
            // Scales the impact velocity to 30 units of fall so the ray, cast back from above the
            // prediction, reaches one unit past it onto terrain.
            float fallScale = 30f / -impactVelocity.y;
            impactVelocity *= fallScale;
            if (Physics.Raycast(this.segment - impactVelocity, impactVelocity, out this.hit, impactVelocity.magnitude + 1f, this.mask))
            {
                this.segment = this.hit.point;
            }
            this.pointer.position = this.segment;
            // A 50-unit drop distance with threshold 100 gives 0.5, and anything past the
            // threshold clamps to 1.
            this.distanceIndicator.updateState(Mathf.Clamp01((this.rack.position - this.segment).magnitude / this.distanceTreshold));
        }
    }
}
