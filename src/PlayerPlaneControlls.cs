/*
 * Feeds the plane's nacc vector as control input, flipping Y when the axis is inverted.
 */
using UnityEngine;

public class PlayerPlaneControlls : PlaneControlls {

	protected override Vector3 getAcc ()
	{
		Vector3 acc = plane.nacc;
		acc.y = MusicManager.Instance.InvertYAxis ? -acc.y : acc.y; 
		return acc;
	}
}
