using UnityEngine;

/// <summary>
/// An accelerometer reading stronger than threshold sends a shake, then none for cooldown seconds
/// (real time).
/// </summary>
public class DiceShakeGesture : DiceGestureRecognizerBase
{
	// Readings are in thousandths of g (DiceControl steers full at about 600), so 2000 is 2 g.
	public float threshold = 2000f;
	public float cooldown = 1f;

	private float nextShake = 0f;

	public override string GetDefaultEventMessageName()
	{
		return "OnDiceShake";
	}

	protected override void OnConnect(DicePlus dicePlus)
	{
		base.OnConnect(dicePlus);
		dicePlus.subscribeAccelerometerReadouts(30, DicePlusConnector.AccelerometerReadoutType.DOUBLE_PRECISION_FLOAT);
	}

	public override void onAccelerometerReadout(DicePlus dicePlus, long time, Vector3 v, int type, string errorMsg)
	{
		if (v.magnitude > threshold && Time.realtimeSinceStartup >= nextShake)
		{
			nextShake = Time.realtimeSinceStartup + cooldown;
			SendGestureMessage(new DiceShakeGestureEventArgs(dicePlus, this));
		}
	}
}
