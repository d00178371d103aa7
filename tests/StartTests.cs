using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void MenuLevelShowsTheMenuAndOpensTheAnalyticsSession()
	{
		Program.ToGame();
		Assert.Equal(Levels.Game, Application.loadedLevelName);
		Assert.Contains("Flurry: event OnSceneStarted {SceneName=0menu}", FlurryAgent.Instance.log);
	}
}
