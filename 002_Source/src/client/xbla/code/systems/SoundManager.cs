/*
 * Plays game audio through SimpleAudioEngine behind an event-style interface keyed by string IDs.
 * loadSoundSystem must run first. It preloads the music and engine sounds, restores the music and
 * effects switches from PlayerPrefs, and fills the table mapping each sound ID to one or more file
 * names. playSound and createSoundInstance pick a file from that table at random. The bike engine
 * is a special EventInstance that mixes an idle loop, a revving loop and a one-shot cooldown from
 * the engine RPM and load. Pausing mutes the bike and unpausing restores bikeVolume. Bank loading,
 * pitch, depth and reset have empty bodies.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using Object = System.Object;
using FMOD;
using System.Linq;
using UnityEngine;

public class SoundManager : NSObject
{
    /// <summary>
    /// Maps each sound ID to the files it can play; one file may serve several IDs, e.g.
    /// sfx_wood1.mp3.
    /// </summary>
    Dictionary<string, List<string>>  soundFileNames = new Dictionary<string, List<string>>();

    /// <summary>
    /// Appends rather than replaces, so calling it twice for one ID adds to that ID's list; a file
    /// listed twice is picked twice as often.
    /// </summary>
    void AddSoundFiles(string id, params string[] fileNames)
    {
        if (!soundFileNames.ContainsKey (id)) {
            soundFileNames [id] = new List<string> ();
        }
        soundFileNames [id].AddRange (fileNames);
    }

    internal void update ()
    {
	}
	
	
	#region Sound Loading
	
	string musicName = "http://media.example/bikerivals/InGame.ogg";
	
	internal void loadSoundSystem ()
	{
		SimpleAudioEngine.sharedEngine ().preloadBackgroundMusic (musicName);
		
		// A missing key defaults to 1, so both effects and music start enabled on the first run.
		_enabledSFX = PlayerPrefs.GetInt ("SFXEnabled", 1) == 0 ? false : true;
		_enabledMusic = PlayerPrefs.GetInt ("MusicEnabled", 1) == 0 ? false : true; 
		
		// Effects are muted by setting volume to 0, not by skipping playback.
		SimpleAudioEngine.sharedEngine ().EffectsVolume = _enabledSFX ? 1 : 0;
		
		if(_enabledMusic)
			playMusic ();

		SimpleAudioEngine.sharedEngine().preloadEffect("cooldown.wav");
		SimpleAudioEngine.sharedEngine().preloadEffect("rpm3.wav");
		SimpleAudioEngine.sharedEngine().preloadEffect("rpmIdle2.wav");
		// The three engine files feed BikeSoundEventInstance, and the nitro loop feeds
		// createSoundInstance.
		SimpleAudioEngine.sharedEngine().preloadEffect("sfx_nitroLoop.mp3");
		
		AddSoundFiles("/BreakWood", "sfx_breakWood1.mp3", "sfx_breakWood2.mp3");
		AddSoundFiles("/Explosion", "sfx_explosion1.mp3");
		AddSoundFiles("/Finish", "sfx_finish.mp3");
		AddSoundFiles("/Menu/Click", "sfx_button.mp3");
		AddSoundFiles("/Menu/MenuBoom", "sfx_menuBoom.mp3");
		AddSoundFiles("/NitroConsume", "sfx_nitroLoop.mp3");
		AddSoundFiles("/RockHit", "sfx_rock1.mp3");
		AddSoundFiles("/WaterDeath", "waterSplash1.mp3");
		AddSoundFiles("/WheelHit/Ground", "sfx_wheelhit1.mp3", "sfx_wheelhit2.mp3");
		AddSoundFiles("/WheelHit/Rock", "sfx_wheelrock.mp3");
		AddSoundFiles("/WheelHit/Wood", "sfx_wood1.mp3");
		AddSoundFiles("/WoodHit", "sfx_wood1.mp3");
	}
	
	internal void unloadSoundSystem ()
	{
	}
	
	internal void loadBank (string bankName)
	{
	}
	
	internal void unloadBank (string bankName)
	{
	}
	
	#endregion
	
	private static System.Random soundRandomizer = new System.Random ();

	internal void playSound (string soundID, float volume = 1.0f)
	{
		// An unknown ID only logs a warning and plays nothing.
		if (!soundFileNames.ContainsKey (soundID)) {
			Debug.LogWarning ("SoundID not found: " + soundID);
			return;
		}

		var names = soundFileNames [soundID];
		if (names.Count == 0)
			return;
		// Next(n) returns 0 to n-1, so e.g. /BreakWood plays either of its two files with equal
		// chance.
		string name = names [soundRandomizer.Next (names.Count)];

		SimpleAudioEngine.sharedEngine ().playEffect (name, 0, 0, volume);
	}

	internal void createSoundInstance(string soundID, out EventInstance instance)
	{
		if (!soundFileNames.ContainsKey (soundID)) {
			Debug.LogWarning ("SoundID not found: " + soundID);
			// Callers receive null both for an unknown ID and for an empty list, and must check
			// for it.
			instance = null;
			return;
		}

		var names = soundFileNames [soundID];
		if (names.Count == 0) {
			instance = null;
			return;
		}
		string name = names [soundRandomizer.Next (names.Count)];

		instance = new EventInstance (name);
		// Looping is chosen by file name, so only instances built from sfx_nitroLoop.mp3 (the
		// /NitroConsume ID) repeat; all others play once.
		if (name == "sfx_nitroLoop.mp3") {
			instance.instance.looping = true;
		}
	}

	internal void getSoundInstance(string soundID, out EventInstance instance)
	{
		// Always hands back null.
		instance = null;
	}
	
	#region SFX & Music
	
	internal bool isSFXMuted ()
	{
		return !_enabledSFX;
    }

    internal void setMuteSFX (bool mute)
    {
		// The new state is applied to the effects volume at once and saved right away.
		_enabledSFX = !mute;

		SimpleAudioEngine.sharedEngine ().EffectsVolume = _enabledSFX ? 1 : 0;

		PlayerPrefs.SetInt ("SFXEnabled", _enabledSFX ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public void playMusic ()
	{
		// The volume is set on the calling thread at once, while playback is posted to the main
		// thread.
		SimpleAudioEngine.sharedEngine ().BackgroundMusicVolume = 0.15f;

		XnaTaskQueue.RunOnMainThread (
			() => SimpleAudioEngine.sharedEngine ().playBackgroundMusic (musicName, true)
		);
  	}
	
	public void stopMusic ()
	{
		SimpleAudioEngine.sharedEngine().stopBackgroundMusic();
	}
	
	#endregion

	/// <summary>
	/// Null until loadSoundsBike runs and again after unloadSoundsBike; pause, unpause and
	/// setEngineRPM do nothing while it is null.
	/// </summary>
	BikeSoundEventInstance bikeEventInstance;
	float bikeVolume = 1.0F;
	
	internal void pauseGame ()
	{
		if (bikeEventInstance != null) {
			// setVolume(0) zeroes the gain of all three engine sources.
			bikeEventInstance.setVolume (0f);
		}
   	}
	
	internal void unpauseGame ()
	{
		if (bikeEventInstance != null) {
			bikeEventInstance.setVolume (bikeVolume);
		}
	}
	
	internal void setPitch (float pitch)
	{
    }
 
	internal void setDepth (float depthParam)
	{
	}

	public EventInstance loadSoundsBike (string engineID)
	{
		// The new instance is the one that pause, unpause and setEngineRPM act on from now on.
		bikeEventInstance = new BikeSoundEventInstance ();
		return bikeEventInstance;
	}

	/// <summary>
	/// Two looping sources, idle and rev, plus a one-shot cooldown; every gain is a per-source
	/// constant times volume.
	/// </summary>
	class BikeSoundEventInstance : EventInstance
	{
        internal CDSoundSource cooldown;
        internal CDSoundSource rpm;
        internal CDSoundSource rpmIdle;
		
		const float rpmVolume = 1.0f;
		const float rpmIdleVolume = 0.6f;
		const float cooldownVolume = 0.8f;

		public BikeSoundEventInstance()
		{
			cooldown = SimpleAudioEngine.sharedEngine().soundSourceForFile("cooldown.wav");
			rpm = SimpleAudioEngine.sharedEngine().soundSourceForFile("rpm3.wav");
			rpmIdle = SimpleAudioEngine.sharedEngine().soundSourceForFile("rpmIdle2.wav");
			rpm.looping = true;
			rpmIdle.looping = true;
			cooldown.gain = cooldownVolume;
		}
		
		public override void start()
		{
			// The idle loop becomes audible while the rev loop plays at gain 0 until setEngineRPM
			// raises it.
			rpmIdle.gain = rpmIdleVolume * volume;
			rpmIdle.play();
			rpm.gain = 0;
			rpm.play();
		}
		
		public override void stop(int flag)
		{
			cooldown?.stop();
			rpm?.stop();
			rpmIdle?.stop();
		}
		
		 /// <summary>
		 /// Master factor for all three gains, stored so setEngineRPM can reapply it.
		 /// </summary>
		 float volume = 1.0f;
		 
		
 		public override void setVolume(float volume)
		{
			this.volume = volume;
			cooldown.gain = cooldownVolume * volume;
			rpm.gain = rpmVolume * volume;
			rpmIdle.gain = rpmIdleVolume * volume;
		}

		public override void release ()
		{
			cooldown.dealloc ();
			rpm.dealloc ();
			rpmIdle.dealloc ();
		}

		float prevRpm;
		float prevLoad;

		bool playedCooldown;
		
		public void setEngineRPM (float rpm, float load)
		{
			// Idle fades out as RPM rises while rev fades in, with a floor of 0.2; e.g. rpm = 0.05
			// gives idle 0.6·0.5 = 0.3 and rev min(0.2 + 0.05, 1) = 0.25 at volume 1, and rpm = 0
			// gives idle 0.6, rev 0.
			rpmIdle.gain = volume * rpmIdleVolume * Math.Min(1.0F - rpm * 10, 1.0f);
			this.rpm.gain = volume * rpmVolume * Math.Min(Math.Min( 10 * rpm, 0.2f) + rpm, 1);
			
			float rpm2 = rpm;
			// Pitch climbs 0.5 per unit of rpm from -0.3, e.g. rpm 1 gives 0.2.
			this.rpm.pitch = (rpm2 * 0.5F) - 0.3f;

			// The cooldown plays once each time load goes above 0.9; it re-arms only when load is
			// at most 0.9 and either zero or higher than on the last call. E.g. 0.95 plays it,
			// 0.95 again does not, 0.5 after 0.95 does not re-arm, then 0.6 does.
			if (load > 0.9f && ! playedCooldown) {
				playedCooldown = true;
				cooldown.play();
			} else if (load <= 0.9f && (load == 0 || load > prevLoad)) {
				playedCooldown = false;
			}
			
			prevRpm = rpm;
			// The rising-load test on the next call compares against this value.
			prevLoad = load;
		}
	}

	/// <summary>
	/// Frees the three engine sources, then drops the reference so later calls skip them.
	/// </summary>
	internal void unloadSoundsBike ()
	{
		if (bikeEventInstance != null) {
			bikeEventInstance.release ();
		}
		bikeEventInstance = null;
    }
 
	internal void setEngineRPM (float rpm, float load)
	{
		if (bikeEventInstance != null) {
			bikeEventInstance.setEngineRPM (rpm, load);
		}
   	}
	
	#region Enabled management
	
	bool _enabledMusic = true;
	bool _enabledSFX = true;

	internal void setEnabledMusic (bool enabledMusic)
	{
		// An unchanged value returns early, so nothing is saved and music is not restarted.
		if (_enabledMusic == enabledMusic)
			return;

		_enabledMusic = enabledMusic;
		
		PlayerPrefs.SetInt ("MusicEnabled", _enabledMusic ? 1 : 0);
		PlayerPrefs.Save();

		if (enabledMusic)
			playMusic ();
		else
			stopMusic ();
	}
	
	internal bool enabledMusic ()
	{
		return _enabledMusic;
	}
	
	#endregion
	
	internal void reset ()
	{
	}
}
