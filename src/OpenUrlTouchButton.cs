/*
 * Plays its sound, then opens url through Application.OpenURL.
 */
using UnityEngine;

public class OpenUrlTouchButton : TouchButton {
    public string url = "http://studio.example";
    public override void activateButton()
    {
        play();
        Application.OpenURL(url);
    }
}
