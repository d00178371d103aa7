/// <summary>
/// Event arguments that add the turn direction to the die and the recognizer held by the base
/// arguments.
/// </summary>
public class DiceTurnGestureEventArgs : DiceGestureEventArgs
{
	public DiceTurnGestureEventArgs(DicePlus dicePlus, DiceGestureRecognizerBase sender, DiceTurnGesture.TurnDirection turnDirection):base(dicePlus, sender)
	{
		this.TurnDirection = turnDirection;
	}
	public DiceTurnGesture.TurnDirection TurnDirection { get; private set; }
}
