/*
 * Button that plays its sound and then pops the current scene from the scene manager.
 */
using UnityEngine;

public class BackButton : TouchButton {
    public override void activateButton()
    {
        play();
        SceneManager.Instance.popScene();
    }
}
