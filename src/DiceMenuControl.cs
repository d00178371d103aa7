/*
 * Turns a die's tilt and gestures into menu button events. On connection, each die is subscribed
 * to gravity readouts and touches, and this object listens to it. Each readout becomes direction
 * buttons with hysteresis, and only presses and releases that changed since the last readout are
 * sent to InputManager. Dice already connected at Start are set up as if they had just connected,
 * and the listener is removed on connection loss, failure or destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiceMenuControl : EmptyDicePlusListener, IDicePlusConnectorListener {
	public float controlMultiply = 1.66f;

    /// <summary>
    /// Bit mask of the direction buttons held after the last readout. It is one field shared by all
    /// dice, so readouts from several dice feed the same state.
    /// </summary>
    private int previous = 0;
    void Start() {
        if (DicePlusConnector.Instance != null) {
            DicePlusConnector.Instance.registerListener(this);

            // Dice that are already connected get the same setup as a new connection.
            List<DicePlus> dice = DicePlusConnectionManager.Instance.getConnectedDice();
            foreach(DicePlus d in dice) {
                onConnectionEstablished(d);
            }
        }
    }

    void OnDestroy() {
        if (DicePlusConnector.Instance != null) {
            DicePlusConnector.Instance.unregisterListener(this);
        }
        if (DicePlusConnectionManager.Instance != null) {
            foreach (DicePlus d in DicePlusConnectionManager.Instance.getConnectedDice()) {
                d.unregisterListener(this);
            }
        }
    }

	public void onConnectionLost(DicePlus dicePlus) {
        dicePlus.unregisterListener(this);
	}

	public void onConnectionFailed(DicePlus dicePlus, int errorCode, string excpMsg) {
        dicePlus.unregisterListener(this);
	}

	public void onConnectionEstablished( DicePlus dicePlus) {
        dicePlus.subscribeAccelerometerReadouts(30, DicePlusConnector.AccelerometerReadoutType.GRAVITY);
        dicePlus.subscribeTouchReadouts();
        dicePlus.registerListener(this);
	}

	public void onScanStarted() {
	}

	public void onScanFinished(bool fail) {
	}	
	
	public void onNewDie ( DicePlus dicePlus) {
	}

	public void onBluetoothStateChanged ( DicePlusConnector.BluetoothState state) {
	}

	public override void onAccelerometerReadout ( DicePlus dicePlus, long time, Vector3 v, int type, string error) {
        // Tilt is scaled and clamped to -1..1. The die's y axis drives left and right, and its x
        // axis drives up and down, both negated. For example, v.x = -500 with controlMultiply 1.66
        // gives dir.y = 0.83.
        Vector3 dir = new Vector3(
            Mathf.Clamp(-v.y * controlMultiply / 1000.0f, -1.0f, 1.0f),
            Mathf.Clamp(-v.x * controlMultiply / 1000.0f, -1.0f, 1.0f),
            0
            );

            int b = 0;
            // && binds tighter than ||, so a direction turns on above 0.9 and stays on until it
            // falls to 0.7 or below. A reading of 0.83 therefore gives UP only if UP was already
            // held.
            if(dir.y > 0.9f || dir.y > 0.7f && ((previous & (int)InputManager.Button.UP) != 0)) {
                b |= (int)InputManager.Button.UP;
            }
            if(dir.y < -0.9f || dir.y < -0.7f && ((previous & (int)InputManager.Button.DOWN) != 0)) {
                b |= (int)InputManager.Button.DOWN;
            }
            if(dir.x > 0.9f || dir.x > 0.7f && ((previous & (int)InputManager.Button.RIGHT) != 0)) {
                b |= (int)InputManager.Button.RIGHT;
            }
            if(dir.x < -0.9f || dir.x < -0.7f && ((previous & (int)InputManager.Button.LEFT) != 0)) {
                b |= (int)InputManager.Button.LEFT;
            }
            // XOR keeps only the bits that differ from the previous readout, so a held direction
            // is not reported again.
            int changed = b ^ previous;
            // Each of the 16 masks from Constants.LayerToMask is tested against the changed bits.
            // A match is reported as one button: pressed if the bit is now set, released
            // otherwise.
            for(int i = 0; i < 16; i++) {
                if ((changed & Constants.LayerToMask(i)) != 0) {
                    if ((b & Constants.LayerToMask(i)) != 0) {
                        InputManager.Instance.OnButtonPressedList.OnButtonPressed((InputManager.Button)(changed & Constants.LayerToMask(i)), InputManager.Type.DICE);
                    } else {
                        InputManager.Instance.OnButtonReleasedList.OnButtonReleased((InputManager.Button)(changed & Constants.LayerToMask(i)), InputManager.Type.DICE);
                    }
                }
            }

            // Saved for the hysteresis test and the change detection on the next readout.
            previous = b;
	}

	protected void OnDicePress(DiceLongPressGestureEventArgs e) { 
            // Sends A only when the long press begins; this class sends no release for it.
            if(e.IsPressed){
        		InputManager.Instance.OnButtonPressedList.OnButtonPressed (InputManager.Button.A, InputManager.Type.DICE);
            }
	}

	protected void OnDiceShake(DiceShakeGestureEventArgs e) {    		
        // Every shake sends B, with no matching release event.
        InputManager.Instance.OnButtonPressedList.OnButtonPressed (InputManager.Button.B, InputManager.Type.DICE);
	}
}
