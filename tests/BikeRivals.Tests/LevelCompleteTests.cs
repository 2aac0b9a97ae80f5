/*
 * Plays the whole game through Play.Run with scripted clicks, keys and waits, splits the output at
 * each scene dump, and checks the end menu, score submission, restart and next level, progress
 * kept across runs, and the best run replayed as a ghost.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Level complete, next level, submit score, progress and ghost, through the program's own start: level 1 (times [20, 10, 0.5]) is finished ~0.93 s after W (2 stars).
// End menu (LevelCompletedMenu.ccbi) buttons in screen pixels: Exit 120 240, Restart 284 240, Next 448 240, Submit 284 301.
public class LevelCompleteTests
{
	/// <summary>
	/// Finish1 taps level 1's dot, waits 100 frames for loading, and presses W to start; 120 frames
	/// is enough to reach the finish.
	/// </summary>
	const string ToMap = "wait 60\nclick 100 100\nwait 90\nclick 470 70\nwait 10\n", Finish1 = "click 130 150\nwait 100\nkey W\nwait 120\n";
	const string Exit = "click 120 240\nwait 30\n", Restart = "click 284 240\nwait 30\n", Next = "click 448 240\nwait 150\n";

	/// <summary>
	/// The lookahead split keeps "CCScene pos=" at the head of each piece, so s[0] is everything
	/// printed before the first dump and s[k] is the k-th dump plus what follows it.
	/// </summary>
	static string[] Screens(string output) { return Regex.Split(output, "(?=CCScene pos=)"); }

	[Fact]
	public void FinishingShowsTimeStarsAndBestTimeSubmitsTheScoreAndUnlocksTheNextLevel()
	{
		string output = Play.Run(null, ToMap + Finish1 + "screen\nclick 284 301\nwait 10\n" + Exit + "screen\n"
			+ "click 40 280\nwait 30\nclick 470 115\nwait 10\nclick 153 136\nwait 10\nquit\n");
		string[] s = Screens(output);
		Assert.DoesNotContain("Exception", output);
		// Level 1's times are [20, 10, 0.5], so 0.93 beats 20 and 10 but not 0.5, which earns 2
		// stars.
		Assert.Contains("Earned 2 stars (2,0)!", s[0]);
		Assert.Contains("EndMenu pos", s[1]);
		// The time value sits two lines below the TIME label in the dump.
		string time = Regex.Match(s[1], "text=\"TIME\"[^\n]*\n[^\n]*\n[^\n]*text=\"(\\d+\\.\\d\\d)\"").Groups[1].Value;
		Assert.Equal("0.93", time);
		Assert.Equal(2, Regex.Matches(s[1], "frame=starOn.png").Count);
		Assert.Equal(1, Regex.Matches(s[1], "frame=starOff.png").Count);
		Assert.Matches("text=\"BEST TIME\"\n.*\n.*text=\"0.93\"", s[1]);
		// This line is printed after the first dump, by the submit click at 284 301, so it lands
		// in s[1].
		Assert.Contains("Norronor: highscore 0.933 saved for level 0 (Level 1)", s[1]);
		Assert.Equal(2, Regex.Matches(s[2], "frame=LevelStar.png").Count);	// the level map: level 1's stars, level 2 open
		Assert.Contains("text=\"2\"", s[2]);
		Assert.Contains("Highscores for level 0 (Level 1): 0.933", s[2]);
	}

	[Fact]
	public void RestartReplaysTheLevelAndNextLoadsTheNextOne()
	{
		string output = Play.Run(null, ToMap + Finish1 + Restart + "screen\nkey W\nwait 120\n" + Next + "screen\nquit\n");
		string[] s = Screens(output);
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("EndMenu pos", s[1]);
		Assert.Contains("text=\"LEVEL: 1\"", s[1]);
		Assert.Contains("text=\"0.00\"", s[1]);	// the clock starts again
		// s[1] runs from the restart's dump through the second finish and the Next click; s[2] is
		// the next level.
		Assert.Contains("Not improved Stars:2", s[1]);	// finished again, no faster: the best time and stars stay
		Assert.Contains("END - NEXT", s[1]);
		Assert.Contains("Loading file: Content/1_2.plist", s[1]);
		Assert.Contains("text=\"LEVEL: 2\"", s[2]);
	}

	[Fact]
	public void ProgressAndOptionsAreKeptForTheNextRun()
	{
		// Both runs share the prefs file and the Documents folder, so the second run sees what the
		// first saved.
		string prefs = Path.GetTempFileName(), documents = Path.Combine(Path.GetTempPath(), "bikerivals-docs-" + Guid.NewGuid());
		string options = "wait 60\nclick 100 100\nwait 90\nclick 470 205\nwait 5\n", close = "click 520 40\nwait 5\nclick 470 70\nwait 10\n";
		// The click at 234 160 in the options turns the music off; s[1] of the second run checks
		// that it stays off.
		string first = Play.Run(null, options + "click 234 160\n" + close + Finish1 + Exit + "quit\n", prefs, documents);
		string second = Play.Run(null, options + "screen\n" + close + "screen\nquit\n", prefs, documents);
		string[] s = Screens(second);
		Assert.DoesNotContain("Exception", first + second);
		Assert.Contains("Earned 2 stars (2,0)!", first);
		Assert.Contains("btnDisabled.png", s[1]);	// music stays off
		Assert.Equal(2, Regex.Matches(s[2], "frame=LevelStar.png").Count);
		Assert.Contains("text=\"2\"", s[2]);
		Assert.True(File.Exists(Path.Combine(documents, "Content", "g_1_1.plist")), "the best run's ghost is in the Documents folder");
	}

	[Fact]
	public void TheBestRunComesBackAsAGhostOnTheNextTry()
	{
		string output = Play.Run(null, ToMap + Finish1 + Exit + "click 130 150\nwait 100\nscreen\nkey W\nwait 30\nscreen\nquit\n");
		string[] s = Screens(output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("text=\"Best: 0.93\"", s[1]);	// HudLayer.setBestTime from the ghost file's time
		// The regex captures the position of the ghost's head sprite, drawn at opacity 100, from
		// the dump before W and the dump 30 frames after.
		string ghost = "SpriteGhost pos=[^\n]*\n *CCSprite pos=\\(([-\\d.]+,[-\\d.]+)\\)[^\n]*frame=headSprite.png opacity=100";
		Assert.Matches(ghost, s[1]);
		Assert.NotEqual(Regex.Match(s[1], ghost).Groups[1].Value, Regex.Match(s[2], ghost).Groups[1].Value);	// it rides
	}
}
