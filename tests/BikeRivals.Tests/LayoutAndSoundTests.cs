using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// A layout from the Resources folder binds its class's members, its menu items reach the class's selectors,
// its sequences complete after their duration; SoundManager plays through CocosDenshion with the mute flags respected.
[Collection("InProcess")]
public class LayoutAndSoundTests : CCBAnimationManagerDelegate
{
	List<string> completed = new List<string>();
	/// <summary>
	/// Records each sequence name the animation manager reports, in the order they arrive.
	/// </summary>
	void CCBAnimationManagerDelegate.completedAnimationSequenceNamed(string name) { completed.Add(name); }

	// PauseMenu loads PauseMenu.ccbi with itself as the owner
	class PauseMenuOwner : PauseMenu
	{
		public CCSprite[] Stars { get { return new[] { star1Off_, star1On_, star2Off_, star2On_, star3Off_, star3On_ }; } }
		/// <summary>
		/// btnPlay_ is a private field of pauseNode_, not of the menu, so it is read by reflection.
		/// </summary>
		public CCMenuItem ResumeButton { get { return Internal<CCMenuItem>(pauseNode_, "btnPlay_"); } }
	}

	/// <summary>
	/// GetField gives null for a missing name, so a renamed field fails here with a
	/// NullReferenceException.
	/// </summary>
	static T Internal<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
	static Manager MANAGER() { return Manager.sharedManager(); }

	[Fact]
	public void LayoutsBindRunSelectorsAndSequencesAndTheOptionsSwitchTheSound()
	{
		InProcess.Game.Update();	// runs the music SoundManager queued at start
		SimpleAudioEngine engine = SimpleAudioEngine.sharedEngine();
		Assert.True(Internal<bool>(engine, "backgroundMusicPlaying_"));

		var options = (OptionsPopup)CCBReader.nodeGraphFromFile("OptionsPopup.ccbi");
		Assert.NotNull(options.dirtBandsNode_);
		Assert.NotNull(options.versionText_);
		Assert.Equal(1, options.pauseSpriteNode_.children().count());	// the title didLoadFromCCB adds
		Assert.False(options.disabledMusicSprite_.visible());

		// the toggles are the disabled sprites' parents; their selectors reach the popup
		((CCMenuItem)options.disabledMusicSprite_.parent()).activate();
		Assert.True(options.disabledMusicSprite_.visible());
		Assert.False(Internal<bool>(engine, "backgroundMusicPlaying_"));
		((CCMenuItem)options.disabledSoundSprite_.parent()).activate();
		var effects = Internal<List<KeyValuePair<string, float>>>(engine, "playedEffects_");
		Assert.Equal(new KeyValuePair<string, float>("sfx_button.mp3", 1), effects[effects.Count - 2]);	// the button's click
		Assert.Equal(new KeyValuePair<string, float>("sfx_button.mp3", 0), effects[effects.Count - 1]);	// muted
		// A default of 1 makes a key that was never written fail the check.
		Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("SFXEnabled", 1));
		((CCMenuItem)options.disabledSoundSprite_.parent()).activate();
		((CCMenuItem)options.disabledMusicSprite_.parent()).activate();
		// The re-enabled music starts only on an Update, like the music queued at start.
		InProcess.Game.Update();
		Assert.True(Internal<bool>(engine, "backgroundMusicPlaying_"));

		// a layout with an owner: the owner's members are bound, its button reaches the owner's selector
		var pause = (PauseMenuOwner)new PauseMenuOwner().initForMP(false);
		Assert.All(pause.Stars, Assert.NotNull);
		// Pausing first means that PLAY afterwards can only come from the resume button.
		MANAGER().pauseSimulation();
		pause.ResumeButton.activate();
		Assert.Equal(SimulationState.SIMULATION_PLAY, MANAGER().simulation());

		// MainMenu's "intro" (1.5 s) completes on the scheduler
		var anim = (CCBAnimationManager)CCBReader.nodeGraphFromFile("MainMenu.ccbi").UserObject;
		anim.setDelegate(this);
		anim.runAnimationsForSequenceNamed("intro");
		// 1.0 s is short of the 1.5 s sequence, so nothing has completed yet.
		CCScheduler.sharedScheduler().tick(1.0f);
		Assert.Empty(completed);
		// 1.0 + 0.6 = 1.6 s passes 1.5 s, and the sequence is reported exactly once.
		CCScheduler.sharedScheduler().tick(0.6f);
		Assert.Equal(new[] { "intro" }, completed);
	}
}
