/*
 * Plays its sound, then loads the level named 1main-gamescene through Application.LoadLevel.
 */
using UnityEngine;

public class ResetButton : TouchButton {
    public override void activateButton()
    {
        play();
        Application.LoadLevel("1main-gamescene");
    }
}
