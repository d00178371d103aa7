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

	
	private Quaternion rotationMatrix;
	
	void Start()
    {
		if(plane == null)
		{
            // Picks the last enabled PlaneState on the player object.
            var pss = GameObject.FindGameObjectWithTag(Constants.Tags.Player).GetComponents<PlaneState>();

            foreach (var p in pss)
			{
				if(p.enabled)
				{
					plane = p;
				}
			}
		}
	}

    public void Calibrate()
    {
        // The current device tilt becomes neutral; before calling this the rotation is
        // identity-free and zeroed.
        rotationMatrix = Quaternion.FromToRotation(Input.acceleration, Vector3.down);
    }
	
	void Update ()
    {
        if (!controlsEnabled)
        {
            return;
        }

		Vector3 ad = rotationMatrix * Input.acceleration;
		
        // Tilt times gain, clamped to -1..1: sideways gives roll and forward gives pitch.
        plane.nacc = new Vector3(Mathf.Clamp(ad.x * controlMultiply , -1, 1), Mathf.Clamp(-ad.z * controlMultiply, -1, 1));
	}
}
