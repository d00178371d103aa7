// The start: does the engine's part. It loads the two levels built in Levels, plays one scripted
// session through the game's own classes, and prints what the game computed at each step.
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript;

public static class Program
{
	static readonly Dictionary<Missile, Vector3> lastPositions = new Dictionary<Missile, Vector3>();

	public static int Main()
	{
		ToGame();
		Say("menu shown, Play tapped: level " + Application.loadedLevelName);
		ChooseTouch();
		TakeOff();

		Host.SetAxis("Vertical", -1f);
		Run(3f);
		Say("pulling up");
		Host.SetAxis("Vertical", 0f);
		Host.SetAxis("Horizontal", 1f);
		Run(2f);
		Say("turning right, heading " + Levels.player.transform.eulerAngles.y.ToString("0"));
		Host.SetAxis("Horizontal", 0f);
		Run(3f);
		Say("level flight, heading " + Levels.player.transform.eulerAngles.y.ToString("0"));

		// The enemy appears head-on, 400 m ahead.
		Transform p = Levels.player.transform;
		Levels.enemy.transform.position = p.position + p.forward * 400f;
		Levels.enemy.transform.rotation = Quaternion.LookRotation(-p.forward);
		Levels.enemy.SetActive(true);
		Host.SetButton("Fire1", true);
		for (int i = 0; i < 360 && !Levels.enemyPlane.crashed; i++)
			Frame();
		Host.SetButton("Fire1", false);
		Frame();
		Say("firing: enemy " + (Levels.enemyPlane.crashed ? "crashed" : "still flying"));
		if (!Levels.enemyPlane.crashed)
			return Fail("the enemy did not crash");

		Press("b", 0f);
		Run(1.5f);
		Say("bullet time on");
		Press("b", 0f);
		Run(1.5f);
		Say("bullet time off");

		Press("Fire4", 0f);
		Say("Fire4: paused, shown " + Top());
		Run(1f);
		Say("one second later");
		Tap(Levels.back);
		Run(0.5f);
		Say("back: resumed");
		return Host.errors == 0 ? 0 : Fail(Host.errors + " errors logged");
	}

	// Start-up: the menu level, then Play, to the game level's control choice.
	public static void ToGame()
	{
		Levels.Register();
		// The die plug-in is there (no die connected); the watch link always is.
		DicePlusConnector.Create();
		Host.LoadLevel(0);
		Host.Step();
		Say("menu shown: " + Top());
		Tap(Levels.play);
	}

	// The control choice: touch, and no tutorial; the game runs.
	public static void ChooseTouch()
	{
		Tap(Levels.touchChoice);
		Say("touch chosen: " + ControlManager.Instance.Type + ", tutorial question shown: " + Top());
		Tap(Levels.noTutorial);
		Say("question closed: scenes shown " + SceneManager.Instance.scenes.Count + ", time scale " + Time.timeScale);
	}

	// Engine start on the deck and the take-off run, to the end of the deck.
	public static void TakeOff()
	{
		// The plane rests on the deck, inside the take-off pad, as physics would report.
		Levels.wheel.SendMessage("OnTriggerEnter", Levels.deck.collider);
		Levels.player.SendMessage("OnTriggerEnter", Levels.pad.collider);
		Press("Fire1", 0.1f);
		Say("Fire1: engine started, thrust " + Levels.plane.thrust);

		for (int i = 0; i < 1800 && Levels.player.transform.position.z < 125f; i++)
			Frame();
		Levels.wheel.SendMessage("OnTriggerExit", Levels.deck.collider);
		Levels.player.SendMessage("OnTriggerExit", Levels.pad.collider);
		Frame();
		Say("take-off: end of the deck");
	}

	static int Fail(string why)
	{
		Console.WriteLine("FAILED: " + why);
		return 1;
	}

	public static string Top()
	{
		return SceneManager.Instance.scenes.Count > 0 ? SceneManager.Instance.scenes.Peek().name : "none";
	}

	public static void Say(string what)
	{
		PlaneColliderLogic enemy = Levels.enemy == null ? null : Levels.enemy.GetComponent<PlaneColliderLogic>();
		Console.WriteLine("{0,-70} | {1} speed {2,5:0.0} height {3,6:0.0} ammo {4,3} enemy damage {5,5:0.0} time scale {6:0.00}",
			what, MainLogic.Instance != null ? MainLogic.Instance.state.ToString() : "-",
			Levels.plane != null ? Levels.plane.speed.x : 0f, Levels.player != null ? Levels.player.transform.position.y : 0f,
			Levels.gun != null ? Levels.gun.ammoCount : 0, enemy != null ? enemy.damage : 0f, Time.timeScale);
	}

	// A short touch on a button, as the touch screen would report it.
	public static void Tap(GameObject button)
	{
		int id = TouchManager.Instance.BeginTouch(button, button.transform.position);
		Host.Step();
		TouchManager.Instance.EndTouch(id);
		// The frame the tap acts in, and the next (a level loaded at its end starts there).
		Host.Step();
		Host.Step();
	}

	public static void Press(string keyOrButton, float hold)
	{
		bool button = keyOrButton.StartsWith("Fire");
		if (button) Host.SetButton(keyOrButton, true); else Host.SetKey(keyOrButton, true);
		Frame();
		Run(hold);
		if (button) Host.SetButton(keyOrButton, false); else Host.SetKey(keyOrButton, false);
		Frame();
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 60f)
			Frame();
	}

	// One frame, then the host's part of physics for the player's shells: a shell whose path in
	// this frame passed within the enemy's collider hits it.
	public static void Frame()
	{
		Host.Step();
		SphereCollider target = Levels.enemy.GetComponent<SphereCollider>();
		foreach (Missile m in UnityEngine.Object.FindObjectsOfType(typeof(Missile)))
		{
			if (m.gameObject.layer != Constants.Layer.PlayerProjectiles)
				continue;
			Vector3 now = m.transform.position, before;
			if (lastPositions.TryGetValue(m, out before) && (now - before).sqrMagnitude < 100f * 100f
				&& Distance(target.transform.position, before, now) < target.radius)
				m.SendMessage("OnCollisionEnter", new Collision { collider = target });
			lastPositions[m] = m.transform.position;
		}
	}

	static float Distance(Vector3 point, Vector3 a, Vector3 b)
	{
		Vector3 ab = b - a;
		float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / Mathf.Max(ab.sqrMagnitude, 1e-6f));
		return (a + ab * t - point).magnitude;
	}
}
