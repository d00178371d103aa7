/*
 * Plays its sound, then pushes the assigned scene onto the scene manager above the current one.
 */
using UnityEngine;

public class SwitchSceneButton : TouchButton {
    
    public Transform scene;

    public override void activateButton()
    {
        play();
        SceneManager.Instance.pushScene(scene);
    }
}
