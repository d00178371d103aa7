using UnityEngine;

/// <summary>
/// Predicts the bomb impact point each physics step and moves the pointer there.
/// </summary>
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
        PlaneState[] components = base.gameObject.GetComponents<PlaneState>();
        for (int i = 0; i < components.Length; i++)
        {
            PlaneState planeState = components[i];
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
        Vector3 vector = this.segVelocity;
        vector.y = 0f;
        Vector3 vector2 = this.segVelocity;
        vector2.x = 0f;
        vector2.z = 0f;
        // Fall time solves y0 + vy*t + g*t^2/2 = height; num is g/2 and num2 is the height above
        // the target plane.
        float num = Physics.gravity.y * 0.5f;
        float y = vector2.y;
        float num2 = this.segment.y - this.height;
        float num3 = y * y - 4f * num * num2;
        // No real root means the drop never reaches that height, so the indicator is reset.
        if (num3 < 0f)
        {
            this.distanceIndicator.updateState(0f);
        }
        else
        {
            float num4 = (-y - Mathf.Sqrt(num3)) / (2f * num);
            float num5 = (-y + Mathf.Sqrt(num3)) / (2f * num);
            // The larger root is the future crossing; the other is negative.
            float num6 = Mathf.Max(num4, num5);
            this.segment.y = this.segment.y + vector2.y * num6 + Physics.gravity.y * num6 * num6 * 0.5f;
            int num7 = (int)(num6 / BulletTime.fixedDeltaTime);
            // Horizontal drift under per-step drag (1-d)^n, summed in closed form as v*dt*((1-d)^n
            // - 1)/ln(1-d).
            this.segment.x = this.segment.x + vector.x * (Mathf.Pow(1f - this.drag, (float)num7) - 1f) / Mathf.Log(1f - this.drag) * BulletTime.fixedDeltaTime;
            this.segment.z = this.segment.z + vector.z * (Mathf.Pow(1f - this.drag, (float)num7) - 1f) / Mathf.Log(1f - this.drag) * BulletTime.fixedDeltaTime;
            vector2.y += Physics.gravity.y * num6;
            vector.x *= Mathf.Pow(1f - this.drag, (float)num7);
            vector.z *= Mathf.Pow(1f - this.drag, (float)num7);
            Vector3 vector3 = vector2 + vector;
            // Scales the impact velocity to 30 units of fall so the ray, cast back from above the
            // prediction, reaches one unit past it onto terrain.
            float num8 = 30f / -vector3.y;
            vector3 *= num8;
            if (Physics.Raycast(this.segment - vector3, vector3, out this.hit, vector3.magnitude + 1f, this.mask))
            {
                this.segment = this.hit.point;
            }
            this.pointer.position = this.segment;
            // Indicator value runs from 0 at the rack to 1 at distanceTreshold.
            this.distanceIndicator.updateState(Mathf.Clamp01((this.rack.position - this.segment).magnitude / this.distanceTreshold));
        }
    }
}
