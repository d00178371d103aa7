using UnityEngine;

using TouchScript.Events;
using TouchScript.Gestures;

/// <summary>
/// Base of the menu buttons: a tap on its object, or its InputManager button while it is enabled,
/// activates it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public abstract class TouchButton : MonoBehaviour, InputHandler {

	public AudioClip click;
	public float volume = 1f;

	/// <summary>
	/// Device button that activates it too; none by default.
	/// </summary>
	public InputManager.Button button;
	public int priority = 0;

	public virtual void Start() {
		TapGesture tap = GetComponent<TapGesture>();
		if (tap != null) {
			tap.StateChanged += onTap;
		}
	}

	void onTap(object sender, GestureStateChangeEventArgs e) {
		if (e.State == Gesture.GestureState.Recognized) {
			activateButton();
		}
	}

	public abstract void activateButton();

	/// <summary>
	/// Plays the click on its own AudioSource, only with effects on.
	/// </summary>
	protected void play() {
		MusicManager.Instance.PlayOneShootEffect(audio, click, volume);
	}

	void OnEnable() {
		InputManager.Instance.OnButtonPressedList.Add(this, priority);
	}

	void OnDisable() {
		InputManager.Instance.OnButtonPressedList.Remove(this, priority);
	}

	public void OnButtonPressed(InputManager.Button button, InputManager.Type type) {
		if (button == this.button) {
			activateButton();
		}
	}

	public void OnButtonReleased(InputManager.Button button, InputManager.Type type) {
	}
}
