/// <summary>
/// Sent with IsPressed true when a touch has been held long enough, and with false when it ends.
/// </summary>
public class DiceLongPressGestureEventArgs : DiceGestureEventArgs
{
	public DiceLongPressGestureEventArgs(DicePlus dicePlus, DiceGestureRecognizerBase sender, bool isPressed):base(dicePlus, sender)
	{
		this.IsPressed = isPressed;
	}
	public bool IsPressed { get; private set; }
}
