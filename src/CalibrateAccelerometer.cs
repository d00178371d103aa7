/*
 * When pressed, calls play, calibrates the AccControl, then runs the ASK tutorial element.
 */
using UnityEngine;

public class CalibrateAccelerometer : TouchButton {

	public AccControl control;
	
	public override void activateButton ()
	{
		play ();
		control.Calibrate ();
        TutorialManager.RunTutorial(TutorialManager.TutorialElements.ASK, false);
	}
}
