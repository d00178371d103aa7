/*
 * Tracks which number faces each way on every connected die and turns its face readouts into turn
 * gesture messages. OnConnect seeds a die's layout. onFaceReadout matches a new top number against
 * the four side numbers, sends a message naming that side, and rotates the layout. OnDisconnect
 * drops the die's state. FreeNumber is the bottom face, opposite CurrentNumber.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiceTurnGesture : DiceGestureRecognizerBase
{
	public enum TurnDirection
	{
		Down,
		Left,
		Right,
		Up
	}

	private Dictionary<DicePlus, TurnGestureData> connectedDiceTurnData;

	protected void Awake()
	{
		base.Awake();
		this.connectedDiceTurnData = new Dictionary<DicePlus, TurnGestureData>();
	}

	public override string GetDefaultEventMessageName()
	{
		return "OnDiceTurn";
	}

	protected override void OnConnect(DicePlus dicePlus)
	{
		base.OnConnect(dicePlus);
		// The seed assumes 1 is on top and that opposite faces sum to 7: 1 and 6, 2 and 5, 3 and
		// 4.
		dicePlus.subscribeFaceReadouts();

		// Setup a new TurnGestureData with default dice opposite number arrangement
		this.connectedDiceTurnData[dicePlus] = new TurnGestureData
		{
			CurrentNumber = 1,
			DownNumber = 3,
			FreeNumber = 6,
			LeftNumber = 2,
			RightNumber = 5,
			UpNumber = 4
		};
	}

	protected override void OnDisconnect(DicePlus dicePlus)
	{
		this.connectedDiceTurnData.Remove(dicePlus);
		base.OnDisconnect(dicePlus);
	}

	/// <summary>
	/// Rolling left brings the left face up: the old top goes right, the right face goes to the
	/// bottom and the bottom goes left, and the caller then sets CurrentNumber. From the seed, a
	/// readout of 2 leaves left 6, bottom 5 and right 1.
	/// </summary>
	private void TurnLeft(TurnGestureData currentDiceTurnData)
	{
		currentDiceTurnData.LeftNumber = currentDiceTurnData.FreeNumber;
		currentDiceTurnData.FreeNumber = currentDiceTurnData.RightNumber;
		currentDiceTurnData.RightNumber = currentDiceTurnData.CurrentNumber;
	}

	private void TurnRight(TurnGestureData currentDiceTurnData)
	{
		currentDiceTurnData.RightNumber = currentDiceTurnData.FreeNumber;
		currentDiceTurnData.FreeNumber = currentDiceTurnData.LeftNumber;
		currentDiceTurnData.LeftNumber = currentDiceTurnData.CurrentNumber;
	}

	private void TurnUp(TurnGestureData currentDiceTurnData)
	{
		currentDiceTurnData.UpNumber = currentDiceTurnData.FreeNumber;
		currentDiceTurnData.FreeNumber = currentDiceTurnData.DownNumber;
		currentDiceTurnData.DownNumber = currentDiceTurnData.CurrentNumber;
	}

	private void TurnDown(TurnGestureData currentDiceTurnData)
	{
		currentDiceTurnData.DownNumber = currentDiceTurnData.FreeNumber;
		currentDiceTurnData.FreeNumber = currentDiceTurnData.UpNumber;
		currentDiceTurnData.UpNumber = currentDiceTurnData.CurrentNumber;
	}

	public override void onFaceReadout(DicePlus dicePlus, long time, int face, string errorMsg)
	{
		TurnGestureData currentDiceTurnData = null;

		if (!this.connectedDiceTurnData.TryGetValue(dicePlus, out currentDiceTurnData) || currentDiceTurnData == null)
		{
			return;
		}

		// Check if readout needs handling: Invalid face number, readout delivered late, valid, but resting.
		if (time < currentDiceTurnData.LastFaceReadoutTime || face == 0 || face == currentDiceTurnData.CurrentNumber)
		{
			return;
		}

		// Valid - adjust numbers:
		currentDiceTurnData.LastFaceReadoutTime = time;
		// The time is stored before the matching, so a readout that fits no side still advances
		// it.
		if (face == currentDiceTurnData.LeftNumber)
		{
			SendGestureMessage(
				new DiceTurnGestureEventArgs(dicePlus, this, TurnDirection.Left));
			this.TurnLeft(currentDiceTurnData);
		}
		else if (face == currentDiceTurnData.RightNumber)
		{
			SendGestureMessage(
				new DiceTurnGestureEventArgs(dicePlus, this, TurnDirection.Right));
			this.TurnRight(currentDiceTurnData);
		}
		else if (face == currentDiceTurnData.UpNumber)
		{
			SendGestureMessage(
				new DiceTurnGestureEventArgs(dicePlus, this, TurnDirection.Up));
			this.TurnUp(currentDiceTurnData);
		}
		else if (face == currentDiceTurnData.DownNumber)
		{
			SendGestureMessage(
				new DiceTurnGestureEventArgs(dicePlus, this, TurnDirection.Down));
			this.TurnDown(currentDiceTurnData);
		}
		else
		{
			// The bottom number, reached by a half turn, fits no side, so no message is sent and
			// the layout stays as it was.
			return;
		}
		currentDiceTurnData.CurrentNumber = face;
	}

	/// <summary>
	/// Because this is a class, the Turn methods change the stored dictionary entry in place.
	/// </summary>
	private class TurnGestureData
	{
		public int CurrentNumber;
		public int DownNumber;
		public int FreeNumber;
		public long LastFaceReadoutTime;
		public int LeftNumber;
		public int RightNumber;
		public int UpNumber;
	}
}
