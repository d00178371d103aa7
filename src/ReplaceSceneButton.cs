/*
 * Plays its sound, then has the scene manager replace the current scene with the assigned one.
 */
using UnityEngine;

public class ReplaceSceneButton : TouchButton {

    public Transform scene;

    public override void activateButton()
    {
        play();
        SceneManager.Instance.replaceScene(scene);
    }
}
