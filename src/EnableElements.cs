/*
 * Shows the UI objects that belong to the current control type and hides the rest. OnEnable first
 * turns all four groups off, then turns on the group matching ControlManager's type, so each
 * activation reflects the type at that moment.
 */
using UnityEngine;

public class EnableElements : MonoBehaviour {

	public GameObject[] touchElements;
	public GameObject[] diceElements;
	
	public GameObject[] gearElements;
	
	public GameObject[] touchAccelerometer;
	
	private void enableTouch(bool enabl) {
		foreach(GameObject elem in touchElements)  {
			elem.SetActive(enabl);
		}
	}
	private void enableDicePlus(bool enabl) {
        foreach(GameObject elem in diceElements) {
			elem.SetActive(enabl);
		}
	}
	
	private void enableGear(bool enabl) {
        foreach(GameObject elem in gearElements) {
			elem.SetActive(enabl);
		}
	}
	
	private void enableAccelerometer(bool enabl) {
		foreach(GameObject elem in touchAccelerometer) {
			elem.SetActive(enabl);
		}
	}
	
	/// <summary>
	/// This only switches groups on. Groups left on earlier stay on unless disableControls runs
	/// first.
	/// </summary>
	public void enableControls() {
		if(ControlManager.Instance.Type == ControlManager.ControlType.TOUCH) {
			enableTouch(true);
		}
		if(ControlManager.Instance.Type == ControlManager.ControlType.DICE) {
			enableDicePlus(true);
		}
		if(ControlManager.Instance.Type == ControlManager.ControlType.ACCELEROMETER) {
			enableAccelerometer(true);
		}
		if(ControlManager.Instance.Type == ControlManager.ControlType.GEAR) {
			enableGear(true);
		}
	}
	
	/// <summary>
	/// Hides all four groups, whatever the current type.
	/// </summary>
	public void disableControls() {
			enableTouch(false);
			enableDicePlus(false);
			enableAccelerometer(false);
			enableGear(false);
	}
	
	void OnEnable() {
		disableControls();
		enableControls();
	}
}
