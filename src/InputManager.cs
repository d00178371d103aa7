using System;
using UnityEngine;

/// <summary>
/// Hands menu buttons from devices (the die) to the registered InputHandlers.
/// </summary>
public class InputManager {

	private static InputManager instance;
	public static InputManager Instance {
		get {
			if (instance == null) {
				instance = new InputManager();
			}
			return instance;
		}
	}

	public PriorityList OnButtonPressedList = new PriorityList();
	public PriorityList OnButtonReleasedList = new PriorityList();

	[Flags]
	public enum Button {
		UP = 1,
		DOWN = 2,
		LEFT = 4,
		RIGHT = 8,
		A = 16,
		B = 32
	}

	public enum Type {
		DICE
	}
}
