/*
 * Computes a lead point for the player shooting at this object. Each fixed step it solves when a
 * shot fired from the player would meet this object moving at its PlaneState speed. It moves the
 * optional marker to where the object will be then, and sets the crosshair along the player's line
 * to that point.
 */
using UnityEngine;

public class EnemyMarker
    : MonoBehaviour
{
    public Transform player;
    public PlaneState plane;
    public Transform enemy;
    public Transform marker;
    public Vector3 aimPoint;
    public Camera cam;

    public HudSection crosshair;

    public float stdDistance = 2000f;




    // Use this for initialization
    void Start()
    {

        if (enemy == null)
        {
            enemy = transform;
        }

        if (plane == null) plane = GetComponent<PlaneState>();
        if (player == null) player = transform.GetComponent<Predictor>().tracked;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // w is the shot speed in |dir + v·t| = w·t, whose quadratic a·t² + b·t + c = 0 the next
        // lines build.
        float w = 890;
        float t;

        var v = plane.getSpeed();
        var dir = enemy.position - player.position;

        // solution: http://en.wikipedia.org/wiki/Law_of_cosines
        // дискриминант
        var a = Vector3.Dot(v, v) - (w * w);
        var b = 2 * Vector3.Dot(v, dir);
        var c = Vector3.Dot(dir, dir);
        var d = (b * b) - 4 * a * c;

        if (d >= 0)
        {
            // Conjugate form of the root; for a still target a = −w², b = 0 and d = 4w²c, so t =
            // 2c/(2w·√c) = |dir|/w.
            t = (2 * c) / (Mathf.Sqrt(d) - b);
        }
        else // fallback mode
        {
            t = (enemy.position - player.position).magnitude / (player.GetComponent<PlaneState>().getSpeed().magnitude + w);
        }

        var finalPoint = enemy.position + plane.getSpeed() * t;

        if (marker != null)
            marker.position = finalPoint;

        Vector3 dir2 = finalPoint - player.position;

        // Only the direction to the lead point is kept; the crosshair always sits stdDistance from
        // the player along it.
        crosshair.transform.position = player.position + dir2.normalized * stdDistance;
    }
}
