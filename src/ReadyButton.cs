using UnityEngine;

public class ReadyButton
    : TouchButton
{
    public DiceControl diceControl;

    /// <summary>
    /// Plays the button effect, then forwards the tap to the dice.
    /// </summary>
    public override void activateButton()
    {
        play();
        diceControl.handleReadyTap();
    }
}
