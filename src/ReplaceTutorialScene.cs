/*
 * Button that runs the chosen tutorial. When left at the COUNT default, it instead pops the scene
 * and clears TutorialManager's Tutorial flag.
 */
using UnityEngine;

public class ReplaceTutorialScene : TouchButton {
    public TutorialManager.TutorialElements tutorial= TutorialManager.TutorialElements.COUNT;
    public override void activateButton()
    {
        play();
        // COUNT means no tutorial; only values below it are run.
        if(tutorial < TutorialManager.TutorialElements.COUNT)
            TutorialManager.RunTutorial(tutorial,true);
        else
        {
            SceneManager.Instance.popScene();
            TutorialManager.Instance.Tutorial = false;
        }
    }
}
