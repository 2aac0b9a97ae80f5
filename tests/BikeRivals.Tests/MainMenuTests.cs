/*
 * Each test drives the program through Play.Run with a script of wait, click, screen and quit
 * commands joined from the constants below, then searches the combined output and error text.
 * Every test first checks that no "Exception" text appears. The options test runs the program
 * twice on one prefs file, so toggles saved by the first run are read back by the second.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Start, main menu, options popup, scores grid, through the program's own start.
// Click positions are the layouts' (MainMenu.ccbi, OptionsPopup.ccbi) in screen pixels, origin top-left.
public class MainMenuTests
{
	/// <summary>
	/// Each constant holds whole commands ending in a newline, so any concatenation stays a valid
	/// script.
	/// </summary>
	const string Start = "wait 60\n", Intro = "click 100 100\nwait 90\n";
	const string Play_ = "click 470 70\n", Scores = "click 470 115\n", Store = "click 470 160\n", Options = "click 470 205\n";
	const string Norronor = "click 14 21\n", AppStore = "click 34 296\n", GooglePlay = "click 205 296\n";
	const string Music = "click 234 160\n", Sound = "click 334 160\n", Close = "click 520 40\n";

	[Fact]
	public void StartShowsTheMainMenuWithItsButtons()
	{
		// The script ends with quit so the program exits by itself instead of hitting Play.Run's
		// timeout.
		string output = Play.Run(null, Start + "screen\nquit\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("Loading layer deallocated!", output);
		foreach (string selector in new[] { "pressPlay", "pressMultiplayer", "pressStore", "pressOptions", "pressNorronor", "pressAppStore", "pressGooglePlay" })
			Assert.Contains("selector=" + selector, output);
		Assert.Contains("texture=textClickToStart.png", output);
	}

	[Fact]
	public void MainMenuPlaysTheIntroOpensLinksOptionsAndTheLevelMap()
	{
		// Store and then the logo button are clicked before the two store links, which is why the
		// expected openURL list starts with the same address twice.
		string output = Play.Run(null, Start + Intro + "screen\n" + Store + Norronor + AppStore + GooglePlay
			+ Options + "wait 5\nscreen\n" + Close + "wait 5\n" + Play_ + "wait 5\nscreen\nquit\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("texture=textClickToStart.png opacity=0", output);
		Assert.Contains("texture=appstore.png\n", output);
		// The pattern captures every openURL argument in output order, and comparing sequences
		// makes extra, missing or reordered opens fail.
		Assert.Equal(new[] { "http://www.norronor.com", "http://www.norronor.com", global.APPSTORE_URL, global.GOOGLEPLAY_URL },
			Regex.Matches(output, "openURL: (\\S+)").Select(m => m.Groups[1].Value));
		Assert.Contains("selector=musicToggleBtn", output);
		Assert.Contains("Deallocating options popup", output);
		Assert.Contains("[LOAD] Level Selection Menu", output);
		Assert.Contains("LevelSelectionMenu pos", output);
	}

	[Fact]
	public void OptionsTogglesAreRememberedInTheNextRun()
	{
		string prefs = System.IO.Path.GetTempFileName();
		// The first run turns both music and sound off, then closes the popup.
		string first = Play.Run(null, Start + Intro + Options + "wait 5\nscreen\n" + Music + Sound + Close + "quit\n", prefs);
		string second = Play.Run(null, Start + Intro + Options + "wait 40\nscreen\nquit\n", prefs);
		Assert.DoesNotContain("Exception", first + second);
		Assert.DoesNotContain("btnDisabled.png", first);
		// Exactly two disabled frames means both toggles came back off, one frame each.
		Assert.Equal(2, Regex.Matches(second, "frame=btnDisabled.png\n").Count);
		Assert.Contains("MusicEnabled\ti\t0", System.IO.File.ReadAllText(prefs));
		Assert.Contains("SFXEnabled\ti\t0", System.IO.File.ReadAllText(prefs));
	}

	[Fact]
	public void ScoresGridShowsALevelsHighscores()
	{
		string output = Play.Run(null, Start + Intro + Scores + "wait 30\nscreen\nclick 153 136\nclick 415 165\n" + Close + "quit\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Equal(30, Regex.Matches(output, "CCMenuItemSprite .* selector=clicked").Count);
		Assert.DoesNotContain("selector=musicToggleBtn", output);
		// Grid index 0 is reported as Level 1, so the index is zero-based and the name one-based.
		Assert.Contains("Highscores for level 0 (Level 1): none", output);
		Assert.Contains("Highscores for level 19 (Level 20): none", output);
		Assert.Contains("Deallocating options popup", output);
	}
}
