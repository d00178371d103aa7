using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new world, as a new process would, and fails if a script logged an error.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		DicePlusConnector.Remove();
		GearConnector.Reset();
		ControlManager.Instance.setControlType(ControlManager.ControlType.TOUCH);
		FlurryAgent.Instance.log.Clear();
	}

	public virtual void Dispose()
	{
		Assert.Equal(0, Host.errors);
	}

	// Builds objects as a level would (Awake and OnEnable after the build) and runs one frame (Start).
	protected static void Build(Action build)
	{
		Host.Build(build);
		Host.Step();
	}

	// The game level, reached as the player reaches it (menu, Play), with the controls chosen and the game running.
	protected static void Play()
	{
		Program.ToGame();
		Program.ChooseTouch();
	}
}
