/*
 * When pressed, calls play, swaps in the optional loading scene through SceneManager, then loads
 * sceneName.
 */
using UnityEngine;

public class ChangeScene : TouchButton {
	public string sceneName;
	public Transform loadingScene;
	
	public override void activateButton ()
	{
		play();
		if(loadingScene){
			SceneManager.Instance.replaceScene(loadingScene);
		}
		Application.LoadLevel(sceneName);
	}
}
