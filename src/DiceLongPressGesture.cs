using UnityEngine;

/// <summary>
/// A touch on the die held for pressTime seconds (real time) sends IsPressed = true once; its
/// release then sends IsPressed = false. Shorter touches send nothing (see DiceTapGesture).
/// </summary>
public class DiceLongPressGesture : DiceGestureRecognizerBase
{
	public float pressTime = 0.5f;

	// The die being touched, null while none is.
	private DicePlus touchedDie;
	private float touchStart;
	private bool pressed;

	public override string GetDefaultEventMessageName()
	{
		return "OnDiceLongPress";
	}

	protected override void OnConnect(DicePlus dicePlus)
	{
		base.OnConnect(dicePlus);
		dicePlus.subscribeTouchReadouts();
	}

	protected override void OnDisconnect(DicePlus dicePlus)
	{
		// A die lost while held counts as released, so nothing stays pressed.
		if (dicePlus == touchedDie)
			release();
		base.OnDisconnect(dicePlus);
	}

	// current is the bit mask of the faces touched now; any face counts.
	public override void onTouchReadout(DicePlus dicePlus, long time, int current, int change, string errorMsg)
	{
		if (current != 0 && touchedDie == null)
		{
			touchedDie = dicePlus;
			touchStart = Time.realtimeSinceStartup;
			pressed = false;
		}
		else if (current == 0 && dicePlus == touchedDie)
		{
			release();
		}
	}

	void Update()
	{
		if (touchedDie != null && !pressed && Time.realtimeSinceStartup - touchStart >= pressTime)
		{
			pressed = true;
			SendGestureMessage(new DiceLongPressGestureEventArgs(touchedDie, this, true));
		}
	}

	private void release()
	{
		DicePlus die = touchedDie;
		touchedDie = null;
		if (pressed)
		{
			pressed = false;
			SendGestureMessage(new DiceLongPressGestureEventArgs(die, this, false));
		}
	}
}
