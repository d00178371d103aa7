using UnityEngine;

/// <summary>
/// A touch on the die released within pressTime seconds (real time) sends a tap; a longer one is a
/// long press (see DiceLongPressGesture).
/// </summary>
public class DiceTapGesture : DiceGestureRecognizerBase
{
	public float pressTime = 0.5f;

	// The die being touched, null while none is.
	private DicePlus touchedDie;
	private float touchStart;

	public override string GetDefaultEventMessageName()
	{
		return "OnDiceTap";
	}

	protected override void OnConnect(DicePlus dicePlus)
	{
		base.OnConnect(dicePlus);
		dicePlus.subscribeTouchReadouts();
	}

	protected override void OnDisconnect(DicePlus dicePlus)
	{
		if (dicePlus == touchedDie)
			touchedDie = null;
		base.OnDisconnect(dicePlus);
	}

	// current is the bit mask of the faces touched now; any face counts.
	public override void onTouchReadout(DicePlus dicePlus, long time, int current, int change, string errorMsg)
	{
		if (current != 0 && touchedDie == null)
		{
			touchedDie = dicePlus;
			touchStart = Time.realtimeSinceStartup;
		}
		else if (current == 0 && dicePlus == touchedDie)
		{
			touchedDie = null;
			if (Time.realtimeSinceStartup - touchStart < pressTime)
				SendGestureMessage(new DiceTapGestureEventArgs(dicePlus, this));
		}
	}
}
