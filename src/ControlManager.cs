using UnityEngine;

/// <summary>
/// The chosen control type; a plain object, so the choice is kept across level loads.
/// </summary>
public class ControlManager {

	public enum ControlType {
		TOUCH,
		ACCELEROMETER,
		DICE,
		GEAR
	}

	private static ControlManager instance;
	public static ControlManager Instance {
		get {
			if (instance == null) {
				instance = new ControlManager();
			}
			return instance;
		}
	}

	private ControlType type = ControlType.TOUCH;
	public ControlType Type {
		get {
			return type;
		}
	}

	public void setControlType(ControlType type) {
		this.type = type;
	}
}
