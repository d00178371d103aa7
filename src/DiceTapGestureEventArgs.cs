/// <summary>
/// Sent when a short touch on the die ends.
/// </summary>
public class DiceTapGestureEventArgs : DiceGestureEventArgs
{
	public DiceTapGestureEventArgs(DicePlus dicePlus, DiceGestureRecognizerBase sender):base(dicePlus, sender)
	{
	}
}
