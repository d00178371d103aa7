using UnityEngine;

/// <summary>
/// Game phase of the level: engine start on the deck, flight, or crashed. Set by the controls, the
/// plane's physics and its colliders.
/// </summary>
public class MainLogic : MonoBehaviour {
	
	public enum State { START_ENGINE, FLIGHT, CRASHED }
	
	// Null (by the engine's ==) in levels without a MainLogic, e.g. the menu level.
	public static MainLogic Instance;
	
	// The level sets the starting state; a plane parked on the carrier starts with its engine off.
	public State state = State.START_ENGINE;
	
	void Awake() {
		Instance = this;
	}
	
	public State getState() {
		return state;
	}
	
	public void setState(State newState) {
		state = newState;
	}
	
	/// <summary>
	/// The engine runs: START_ENGINE ends and the plane is in flight (leaving the deck or the pad
	/// confirms it). In any other state nothing changes.
	/// </summary>
	public void engineStarted() {
		if(state == State.START_ENGINE)
			state = State.FLIGHT;
	}
}
