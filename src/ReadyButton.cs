using UnityEngine;

public class ReadyButton
    : TouchButton
{
    public DiceControl diceControl;
    public GearControl gearControl;

    /// <summary>
    /// Plays the button effect, then forwards the tap to the dice and, when set, to the watch;
    /// each ignores it unless it waits in PRESS_READY.
    /// </summary>
    public override void activateButton()
    {
        play();
        diceControl.handleReadyTap();
        if (gearControl != null)
            gearControl.handleReadyTap();
    }
}
