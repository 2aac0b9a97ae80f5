using System;
using System.IO;
using Xunit;

// In-process tests share one running game (the port has static singletons and XnaTaskQueue allows one instance):
// InProcess.Game starts it once the way UnityGame.Start does (prefs in a temp file), up to the main menu.
[CollectionDefinition("InProcess")]
public class InProcess
{
	static Cocos2DGame game;

	public static Cocos2DGame Game {
		get {
			if (game == null) {
				// A prefs file of its own keeps progress and options saved by earlier runs out of
				// the shared game.
				Environment.SetEnvironmentVariable("BIKERIVALS_PREFS", Path.Combine(Path.GetTempPath(), "bikerivals-inprocess-" + Guid.NewGuid() + ".txt"));
				XNAGlue.ScreenSizeInternal = new CGSize(320, 568);
				game = new BikeRivals.BikeRivalsGame();
				game.Initialize();
			}
			return game;
		}
	}
}
