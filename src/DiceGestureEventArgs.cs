/// <summary>
/// What every die gesture message carries: the die and the recognizer that saw the gesture.
/// </summary>
public class DiceGestureEventArgs
{
	public DiceGestureEventArgs(DicePlus dicePlus, DiceGestureRecognizerBase sender)
	{
		this.DicePlus = dicePlus;
		this.Sender = sender;
	}
	public DicePlus DicePlus { get; private set; }
	public DiceGestureRecognizerBase Sender { get; private set; }
}
