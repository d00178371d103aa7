/*
 * Feeds device tilt to a plane as steering: Start finds a PlaneState on the player-tagged object
 * when none is assigned, Calibrate sets the neutral tilt, and Update, only after
 * EnableControls(true), writes the calibrated x and negated z, scaled and clamped to -1..1, into
 * plane.nacc.
 */
using UnityEngine;

public class AccControl : MonoBehaviour, IControl
{

    public float controlMultiply = 2f;

    private bool controlsEnabled;
	
	public PlaneState plane;


    public void EnableControls(bool cenable)
    {
        controlsEnabled = cenable;
    }

	
	private Quaternion calibration;
	
	void Start()
    {
		if(plane == null)
		{
            var pss = GameObject.FindGameObjectWithTag(Constants.Tags.Player).GetComponents<PlaneState>();

            foreach (var p in pss)
			{
				// If several PlaneState components are enabled, the last one found is kept.
				if(p.enabled)
				{
					plane = p;
				}
			}
		}
	}

    public void Calibrate()
    {
        // The current device tilt becomes neutral; until then the rotation is all zeros, which
        // leaves the tilt as read.
        calibration = Quaternion.FromToRotation(Input.acceleration, Vector3.down);
    }
	
	void Update ()
    {
        if (!controlsEnabled)
        {
            return;
        }

		Vector3 ad = calibration * Input.acceleration;
		
        plane.nacc = new Vector3(Mathf.Clamp(ad.x * controlMultiply , -1, 1), Mathf.Clamp(-ad.z * controlMultiply, -1, 1));
	}
}
