/// <summary>
/// Sent when the die is shaken.
/// </summary>
public class DiceShakeGestureEventArgs : DiceGestureEventArgs
{
	public DiceShakeGestureEventArgs(DicePlus dicePlus, DiceGestureRecognizerBase sender):base(dicePlus, sender)
	{
	}
}
