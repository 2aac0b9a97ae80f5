using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Level map, playing a level, the pause menu, through the program's own start. Level 1 (dot 1) has its
// finish under the start (the Box2D stand-in has no collision response: the bike falls through the ground into it);
// level 2 (dot 2) has a kill boundary there; dot 3 has no level and stays locked. The level map rests at x 0 (blank
// panel art of PANEL_SIZE) and the clicks land on the dots' centres.
public class LevelTests
{
	const string ToMap = "wait 60\nclick 100 100\nwait 90\nclick 470 70\nwait 10\n";
	const string Dot1 = "click 130 150\n", Dot2 = "click 300 150\n", Dot3 = "click 470 150\n";
	/// <summary>
	/// These are the pause menu's buttons, in screen pixels.
	/// </summary>
	const string Pause = "click 552 16\n", Restart = "click 184 170\n", Resume = "click 284 170\n", Exit = "click 384 170\n";

	/// <summary>
	/// Prefs lines are written as "key type value" separated by tabs. Every space becomes a tab, so
	/// no value can hold a space.
	/// </summary>
	static string Prefs(string lines)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, lines.Replace(' ', '\t'));
		return file;
	}

	static string[] Screens(string output) { return Regex.Split(output, "(?=CCScene pos=)"); }

	/// <summary>
	/// This takes the first text that is exactly digits, a point and two digits, which is the
	/// clock. "Best: 0.93" does not match.
	/// </summary>
	static string Time(string screen) { return Regex.Match(screen, "text=\"(\\d+\\.\\d\\d)\"").Groups[1].Value; }

	[Fact]
	public void LevelMapShowsStarsAndLocksAndOnlyAnUnlockedLevelStarts()
	{
		// LevelInfo indexes count from 0, so this gives level 1 two stars.
		string output = Play.Run(null, ToMap + "screen\n" + Dot2 + Dot3 + "wait 30\nscreen\n" + Dot1 + "wait 100\nscreen\nquit\n",
			Prefs("LevelInfo[0].stars i 2\n"));
		string[] s = Screens(output);	// s[k]: the k-th screen and what was printed after it
		Assert.DoesNotContain("Exception", output);
		Assert.Equal(3, Regex.Matches(s[1], "selector=levelSelected").Count);
		Assert.Contains("WorldPanel pos=(0,0) size=(1136x768)", s[1]);	// at rest, 30 frames apart
		Assert.Contains("WorldPanel pos=(0,0) size=(1136x768)", s[2]);
		Assert.Equal(2, Regex.Matches(s[1], "frame=LevelStar.png").Count);
		Assert.Contains("text=\"1\"", s[1]);
		Assert.DoesNotContain("text=\"2\"", s[1]);	// locked: no number, frame or marker
		Assert.DoesNotContain("Loading level", s[0] + s[1]);	// the locked dots were clicked
		Assert.Contains("LevelSelectionMenu pos", s[2]);
		Assert.Contains("Loading file: Content/1_1.plist", s[2]);
		Assert.Contains("Processing prefab: Moto...", s[2]);
		Assert.Contains("loading screen dealloc", s[2]);
		Assert.Contains("text=\"LEVEL: 1\"", s[3]);
		Assert.Contains("selector=pause", s[3]);
	}

	// a drag that starts on a dot scrolls the map (MCMenuPassTouch passes the touch on) and starts no level
	[Fact]
	public void ADragStartingOnADotScrollsTheMapInsteadOfStartingTheLevel()
	{
		// The drag starts on dot 1 and moves 130 px to the left.
		string output = Play.Run(null, ToMap + "down 130 150\ndrag 100 150\ndrag 50 150\ndrag 0 150\nup 0 150\nwait 30\nscreen\nquit\n");
		Assert.DoesNotContain("Loading level", output);
		float x = float.Parse(Regex.Match(output, @"WorldPanel pos=\(([-\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture);
		Assert.True(x < -50, "the map scrolled left: " + x);
	}

	[Fact]
	public void KeysDriveTheBikeAKillShowsTapToRetryARetryResetsAndTheFinishEndsTheLevel()
	{
		// The prefs unlock level 2. D is held for 110 frames in the air, then Space burns the
		// nitro.
		string output = Play.Run(null, ToMap + Dot2 + "wait 100\nhold D\nwait 110\nrelease D\nhold Space\nwait 5\nscreen\n"
			+ "wait 90\nrelease Space\nscreen\nkey Space\nwait 10\nscreen\nquit\n", Prefs("LevelInfo[1].locked i 0\n"));
		string[] s = Screens(output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("Loading file: Content/1_2.plist", output);
		Assert.Contains("posted DID_FRONT_FLIP", s[0]);	// D turned the bike a full loop in the air, which earns nitro
		// The angle is printed as a whole number or with one decimal.
		Assert.Matches("rot=\\d+(\\.\\d)? frame=quadroSprite.png", s[1]);
		Assert.Contains("file=FlamesEffect.plist active", s[1]);	// Space burns it
		Assert.Contains("posted kill", s[1]);
		Assert.Contains("texture=textSpaceToRetry.png", s[2]);
		Assert.Contains("Reload requested!", s[2]);
		Assert.DoesNotContain("textSpaceToRetry.png", s[3]);
		Assert.Equal("0.00", Time(s[3]));

		string win = Play.Run(null, ToMap + Dot1 + "wait 100\nkey W\nwait 120\nquit\n");
		Assert.DoesNotContain("Exception", win);
		Assert.Contains("posted levelwin", win);
		Assert.Contains("Play Level Win Sound!!!", win);	// MotoXGame.levelFinished
		Assert.DoesNotContain("posted kill", win);
	}

	// Space pressed every frame: the first press after the kill's retry label shows comes before the label's splash
	[Fact]
	public void SpacePressedAsSoonAsTheRetryLabelShowsRetriesTheLevel()
	{
		// 200 presses, one per frame.
		string mash = string.Concat(System.Linq.Enumerable.Repeat("key Space\nwait 1\n", 200));
		string output = Play.Run(null, ToMap + Dot2 + "wait 100\nkey W\n" + mash + "quit\n", Prefs("LevelInfo[1].locked i 0\n"));
		Assert.DoesNotContain("Exception", output);
		// A retry that swallowed the press would leave only the first kill.
		Assert.True(Regex.Matches(output, "posted kill").Count > 1, "the retry reset the level and the bike fell again");
	}

	[Fact]
	public void PauseStopsTheClockAndItsMenuResumesRestartsAndExitsToTheLevelMap()
	{
		string output = Play.Run(null, ToMap + Dot2 + "wait 100\nkey S\nwait 20\nscreen\nkey P\nwait 10\nscreen\nwait 50\nkey P\nwait 10\nscreen\n"
			+ Pause + "wait 10\n" + Restart + "wait 10\nscreen\nkey P\nwait 10\n" + Resume + "wait 5\nkey P\nwait 10\n" + Exit + "wait 60\nscreen\nquit\n",
			Prefs("LevelInfo[1].locked i 0\n"));
		string[] s = Screens(output);
		Assert.DoesNotContain("Exception", output);
		Assert.Equal(4, Regex.Matches(output, "Pause requested!").Count);	// P, P, the button, P
		foreach (string selector in new[] { "btnResume", "btnRestart", "btnExit", "btnToggleMusic" })
			Assert.Contains("selector=" + selector, s[2]);
		Assert.Contains("PAUSE - RESUME", s[2]);
		Assert.DoesNotContain("PauseLayout pos", s[3]);
		// Between s[1] and s[3] there are 60 paused frames and 10 running ones, about 0.17 s. Had
		// the clock not stopped, it would have moved about 1.17 s.
		float t0 = float.Parse(Time(s[1]), CultureInfo.InvariantCulture), t1 = float.Parse(Time(s[3]), CultureInfo.InvariantCulture);
		Assert.InRange(t1 - t0, 0.05f, 0.5f);	// the clock stood during the 60 paused frames (a frame is 1/60 s of game time)
		Assert.Contains("PAUSE - RESTART", s[3]);
		// Restart resets the clock.
		Assert.Equal("0.00", Time(s[4]));
		Assert.Contains("PAUSE - EXIT TO MENU", s[4]);
		Assert.Contains("[LOAD] Level Selection Menu", s[4]);
		Assert.Contains("LevelSelectionMenu pos", s[5]);
		// Exit removes the HUD along with the level.
		Assert.DoesNotContain("HudLayer pos", s[5]);
	}
}
