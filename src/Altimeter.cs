/*
 * Every frame, turns each indicator needle to show the plane's height.
 */
using UnityEngine;

public class Altimeter : MonoBehaviour
{
	public PlaneState plane;
	
	public Transform[] indicators;
	public float[] multiplayer;
	public float unitMultiplayer = 1.0f;
	
	// Use this for initialization
	void Start()
	{
		setIndictor();
	}
	
	// Update is called once per frame
	void Update()
	{
		setIndictor();
	}
	
	private void setIndictor()
	{
		for(int i=0; i<indicators.Length; i++)
		{	
			// Each needle turns by multiplayer[i]*unitMultiplayer full turns per unit of height,
			// and heights below zero read as zero. For example, 0.001 at height 250 gives -90
			// degrees.
			indicators[i].localRotation = Quaternion.AngleAxis(-multiplayer[i]*unitMultiplayer*360.0f
				*Mathf.Max(0.0f,plane.trans.position.y),Vector3.forward);
		}
	}
}
