/*
 * A button that plays its feedback, sets the control type, then activates an optional second
 * button.
 */
using UnityEngine;

public class ChangeControls : TouchButton {

	public ControlManager.ControlType type;
	
	public TouchButton coactivate;
	
	public override void activateButton() {
		play();
		ControlManager.Instance.setControlType(type);
		if(coactivate != null) {
			coactivate.activateButton();
		}
	}
}
