using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that level completion and progress rest on: stars from the level's times; the upsell on every 5th end menu; GameData's save
// (NSUserDefaults) and ghost files (Documents) come back as written in the next run.
[Collection("InProcess")]
public class ProgressRulesTests
{
	[Fact]
	public void StarsComeFromTheLevelTimes()
	{
		var logic = new GameLogic();
		// With times 30, 20 and 10, a time up to 10 gives 3 stars, up to 20 gives 2 and up to 30
		// gives 1. The bounds are inclusive, and 31 gives 0.
		logic.setLevelTime1(30, 20, 10);
		Assert.Equal(new[] { 3, 3, 2, 2, 1, 0 }, new[] { 5f, 10f, 15f, 20f, 30f, 31f }.Select(t => logic.starsForTime(t)).ToArray());
	}

	static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

	[Fact]
	public void EveryFifthEndMenuOffersTheUpsellInsteadOfTheStoreButtons()
	{
		// This only forces the shared game to start.
		InProcess.Game.ToString();
		// Any five menus in a row contain exactly one fifth, whatever count earlier tests left.
		var menus = Enumerable.Range(0, 5).Select(i => EndMenu.node()).ToList();	// one per level load
		var upsell = menus.Where(m => Field<LevelCompletedLayout>(m, "levelCompletedNode_").appstoreButton_ == null).ToList();
		Assert.Single(upsell);
		upsell[0].btnExit();
		var popup = (OptionsPopup)upsell[0].children().objectEnumerator().Single(c => c is OptionsPopup);
		Assert.Contains(popup.children().objectEnumerator(), c => c is UpsellPopupHelper);
		// dealloc each menu so that none of the five stays in the shared game.
		menus.ForEach(m => m.dealloc());
	}

	[Fact]
	public void UserDefaultsAndDocumentsFilesComeBackInTheNextRun()
	{
		InProcess.Game.ToString();
		var save = new NSMutableDictionary().init();
		var levels = new NSMutableArray().init();
		for (int i = 0; i < 20; i++)
			levels.addObject(NSNumber.numberWithFloat(i + 0.25f));
		save.setObject(levels, "levels");
		// 1700000000123 is beyond int's range, so this checks that 64-bit values survive.
		save.setObject(NSNumber.numberWithLongLong(1700000000123L), "chargeDate");
		save.setObject(NSNumber.numberWithBool(true), "apnts");
		save.setObject("Guest é", "fbname");
		NSUserDefaults.standardUserDefaults().setObject(save, "test.plist");
		NSUserDefaults.standardUserDefaults().synchronize();
		// the next run: PlayerPrefs read again from the file, a new NSUserDefaults from them
		typeof(PlayerPrefs).GetField("prefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The constructor is not public, so Activator is called with nonPublic true.
		var next = ((NSUserDefaults)Activator.CreateInstance(typeof(NSUserDefaults), true)).dictionaryForKey("test.plist");
		Assert.Equal(1700000000123L, next.objectForKey("chargeDate").longLongValue());
		Assert.True(next.objectForKey("apnts").boolValue());
		Assert.Equal("Guest é", next.objectForKey("fbname"));
		Assert.Equal(19.25f, ((NSMutableArray)next.objectForKey("levels")).objectAtIndex(19).floatValue());

		// a plist written to Documents as GhostRecorder writes one ([time, bike, {file, frames}]) reads back the same, mutable
		Environment.SetEnvironmentVariable("BIKERIVALS_DOCUMENTS", Path.Combine(Path.GetTempPath(), "bikerivals-docs-" + Guid.NewGuid()));
		// The fresh Documents folder set above makes the file's absence certain.
		string path = Device.documentsDirectory() + "/g_test";
		Assert.False(NSFileManager.defaultManager().fileExistsAtPath(path));
		var body = new NSMutableDictionary().init();
		body.setObject("headSprite.png", "file");
		body.setObject(levels, "frames");
		// The trailing null ends the list, so the array holds three items.
		Assert.True(NSArray.arrayWithObjects(NSNumber.numberWithFloat(12.5f), NSNumber.numberWithInt(2), body, null).writeToFile(path, true));
		// The cast checks that the array reads back mutable.
		var ghost = (NSMutableArray)NSArray.arrayWithContentsOfFile(path);
		Assert.Equal(12.5f, ghost.objectAtIndex(0).floatValue());
		Assert.Equal(2, ghost.objectAtIndex(1).intValue());
		var item = (NSMutableDictionary)ghost.objectAtIndex(2);
		Assert.Equal("headSprite.png", item.objectForKey("file"));
		Assert.Equal(19.25f, ((NSMutableArray)item.objectForKey("frames")).objectAtIndex(19).floatValue());
	}
}
