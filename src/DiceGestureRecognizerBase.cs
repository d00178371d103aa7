using UnityEngine;

/// <summary>
/// Base of the die gesture recognizers. Follows the connected dice, listens to their readouts and
/// sends what it recognizes as a message (by name) to the components of its own object.
/// </summary>
public abstract class DiceGestureRecognizerBase : EmptyDicePlusListener, IDicePlusConnectorListener
{
	// The message sent for a gesture; empty means GetDefaultEventMessageName().
	public string eventMessageName = "";

	public abstract string GetDefaultEventMessageName();

	protected virtual void Awake() {}

	protected virtual void Start()
	{
		if (DicePlusConnector.Instance != null)
		{
			DicePlusConnector.Instance.registerListener(this);

			// Dice connected before this started are set up the same way.
			foreach (DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice())
			{
				onConnectionEstablished(die);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		if (DicePlusConnector.Instance != null)
		{
			DicePlusConnector.Instance.unregisterListener(this);
		}
		if (DicePlusConnectionManager.Instance != null)
		{
			foreach (DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice())
			{
				die.unregisterListener(this);
			}
		}
	}

	protected virtual void OnConnect(DicePlus dicePlus)
	{
		dicePlus.registerListener(this);
	}

	protected virtual void OnDisconnect(DicePlus dicePlus)
	{
		dicePlus.unregisterListener(this);
	}

	// The handler (e.g. DiceControl.OnDiceTap) sits on the same object and is found by name.
	protected void SendGestureMessage(DiceGestureEventArgs args)
	{
		string name = string.IsNullOrEmpty(eventMessageName) ? GetDefaultEventMessageName() : eventMessageName;
		SendMessage(name, args, SendMessageOptions.DontRequireReceiver);
	}

	public void onConnectionEstablished(DicePlus dicePlus)
	{
		OnConnect(dicePlus);
	}

	public void onConnectionLost(DicePlus dicePlus)
	{
		OnDisconnect(dicePlus);
	}
}
