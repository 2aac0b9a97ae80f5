// Stand-in for CocosDenshion (SimpleAudioEngine, CDSoundSource): keeps volumes and what plays; no sound.
using System.Collections.Generic;

public class SimpleAudioEngine : NSObject
{
	public static Microsoft.Xna.Framework.Content.ContentManager contentManager;

	static SimpleAudioEngine sharedEngine_;

	public static SimpleAudioEngine sharedEngine()
	{
		if (sharedEngine_ == null)
			sharedEngine_ = (SimpleAudioEngine)new SimpleAudioEngine().init();
		return sharedEngine_;
	}

	// the effects played, in order (name and gain)
	internal List<KeyValuePair<string, float>> playedEffects_ = new List<KeyValuePair<string, float>>();

	internal bool backgroundMusicPlaying_;

	public float EffectsVolume { get; set; } = 1;
	public float BackgroundMusicVolume { get; set; }

	// there is no sound to load
	public void preloadBackgroundMusic(string filePath)
	{
	}

	public void playBackgroundMusic(string filePath, bool loop)
	{
		backgroundMusicPlaying_ = true;
	}

	public void stopBackgroundMusic()
	{
		backgroundMusicPlaying_ = false;
	}

	public void preloadEffect(string filePath)
	{
	}

	// returns the id of the sound played (its number in playedEffects_, from 1)
	public int playEffect(string filePath, float pitch, float pan, float gain)
	{
		playedEffects_.Add(new KeyValuePair<string, float>(filePath, gain * EffectsVolume));
		return playedEffects_.Count;
	}

	public CDSoundSource soundSourceForFile(string filePath)
	{
		return (CDSoundSource)new CDSoundSource().init();
	}
}

// A source plays nothing; the game sets its looping, gain and pitch.
public class CDSoundSource : NSObject
{
	public bool looping;
	public float gain;
	public float pitch;

	public void play()
	{
	}

	public void stop()
	{
	}
}
