using UnityEngine;

/// <summary>
/// Receives button events from InputManager's priority lists.
/// </summary>
public interface InputHandler {

	void OnButtonPressed(InputManager.Button button, InputManager.Type type);

	void OnButtonReleased(InputManager.Button button, InputManager.Type type);
}
