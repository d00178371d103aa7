using System.Linq;
using UnityEngine;
using Xunit;

// Start-up.
public class StartTests : GameTest
{
	[Fact]
	public void MenuLevelShowsTheMenuAndOpensTheAnalyticsSession()
	{
		Levels.Register();
		Host.LoadLevel(Levels.Menu);
		Host.Step();
		Transform menu = Levels.play.transform.parent;
		Assert.Equal(new[] { menu }, SceneManager.Instance.scenes);
		Assert.True(menu.gameObject.activeInHierarchy);
		Assert.False(Levels.play.GetComponent<ChangeScene>().loadingScene.gameObject.activeSelf);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(new[] { "Flurry: start session " + Analytics.FLURRY_API, "Flurry: event OnSceneStarted {SceneName=0menu}" }, FlurryAgent.Instance.log);
		Assert.True(MusicManager.Instance.audio.isPlaying);
	}

	// The music manager outlives the level loads, and a second one (the menu opened again) goes away.
	[Fact]
	public void OneMusicManagerIsKeptAcrossLevels()
	{
		Program.ToGame();
		MusicManager music = MusicManager.Instance;
		Assert.NotNull(music);
		Assert.Contains("Flurry: end session", FlurryAgent.Instance.log);
		Host.LoadLevel(Levels.Menu);
		Host.Step();
		Assert.Same(music, MusicManager.Instance);
		Assert.Single(Object.FindObjectsOfType(typeof(MusicManager)));
		Assert.True(music.audio.isPlaying);
	}

	// (The example's game level opened so also loads the menu, but its planes' Start logs the missing manager.)
	[Fact]
	public void LevelOpenedWithoutTheMenuLoadsTheMenu()
	{
		Levels.Register();
		Host.AddLevel("2splash", () => Levels.Go("Splash Check").AddComponent<RunFromSplash>());
		Host.LoadLevel("2splash");
		Host.Step();
		Assert.Equal(Levels.Menu, Application.loadedLevelName);
		Assert.NotNull(MusicManager.Instance);
	}

	// Both sides must be above the threshold for the high-resolution set.
	[Fact]
	public void ResolutionSwitcherPicksHighResOnlyAboveTheThresholdOnBothSides()
	{
		foreach (var (w, h, hi) in new[] { (1025, 601, true), (1280, 600, false), (1024, 720, false) })
		{
			Host.Reset();
			Screen.width = w;
			Screen.height = h;
			ResolutionTextureSwitcher res = null;
			Build(() =>
			{
				res = Levels.Go("Textures").AddComponent<ResolutionTextureSwitcher>();
				res.hiRes = Levels.Go("Hi", res.gameObject);
				res.lowRes = Levels.Go("Low", res.gameObject);
				res.treshold = new Vector2(1024, 600);
			});
			Assert.Equal(hi, res.hiRes.activeSelf);
			Assert.Equal(!hi, res.lowRes.activeSelf);
		}
	}
}
