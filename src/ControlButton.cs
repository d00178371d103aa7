/*
 * Confirms the chosen control type. It logs the choice and the invert-Y setting, then puts every
 * input device into the state that type needs. The chosen device is readied, and the others are
 * disconnected or stop scanning.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ControlButton : TouchButton
{
	public Transform accScene;
	
	public DiceControl diceControl;
	public GearControl gearControl;
	
	public override void activateButton()
	{
		play();
		
		// Logging happens before any device change, so the choice is recorded even if later calls
		// fail.
		reportAnalytics();
		
		// Accelerometer mode turns off both external devices and switches to accScene.
		if(ControlManager.Instance.Type == ControlManager.ControlType.ACCELEROMETER)
		{
			diceControl.disreadyDICE();
			gearControl.disreadyGEAR();
			
			DicePlusConnectionManager.Instance.enableRoller();
			DicePlusConnectionManager.Instance.disableScanning();
			DicePlusConnector.Instance.disconnectAll();
			
			GearConnector.Instance.disableScanning();
			GearConnector.Instance.disconnect();

			SceneManager.Instance.replaceScene(accScene);
		}
		else if(ControlManager.Instance.Type == ControlManager.ControlType.DICE)	{
			gearControl.disreadyGEAR();
			
			DicePlusConnectionManager.Instance.disableRoller();
			DicePlusConnectionManager.Instance.enableScanning();
			GearConnector.Instance.disableScanning();
			GearConnector.Instance.disconnect();

			diceControl.readyDICE();
		}
		else if(ControlManager.Instance.Type == ControlManager.ControlType.TOUCH)	{
			diceControl.disreadyDICE();
			gearControl.disreadyGEAR();
			
			DicePlusConnectionManager.Instance.enableRoller();
			DicePlusConnectionManager.Instance.disableScanning();
			DicePlusConnector.Instance.disconnectAll();
			
			GearConnector.Instance.disableScanning();
			GearConnector.Instance.disconnect();
			TutorialManager.RunTutorial(TutorialManager.TutorialElements.ASK, false);
		}
		else if(ControlManager.Instance.Type == ControlManager.ControlType.GEAR)	{
			diceControl.disreadyDICE();
			
			DicePlusConnectionManager.Instance.enableRoller();
			DicePlusConnectionManager.Instance.disableScanning();
			DicePlusConnector.Instance.disconnectAll();
			
			GearConnector.Instance.enableScanning();
			gearControl.readyGEAR();
		}
		
	}

	/// <summary>
	/// Records the control type together with the invert-Y setting, read from MusicManager.
	/// </summary>
	private void reportAnalytics() {
		var data = new Dictionary<string, string> {
       		{ "ControlType", ControlManager.Instance.Type.ToString() },
       		{ "Invert", MusicManager.Instance.InvertYAxis.ToString() }
      	};
		FlurryAgent.Instance.logEvent("ControlTypeSelected", data);
	}
}
