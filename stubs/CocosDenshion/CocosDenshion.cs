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

	// file names of the preloaded effects and music
	internal HashSet<string> preloaded_ = new HashSet<string>();
	// the effects played, in order (name and gain)
	internal List<KeyValuePair<string, float>> playedEffects_ = new List<KeyValuePair<string, float>>();

	internal string backgroundMusic_;
	internal bool backgroundMusicLooping_;
	internal bool backgroundMusicPlaying_;

	float effectsVolume_ = 1;
	public float effectsVolume() { return effectsVolume_; }
	public void setEffectsVolume(float volume) { effectsVolume_ = volume; }
	public float EffectsVolume { get { return effectsVolume(); } set { setEffectsVolume(value); } }

	float backgroundMusicVolume_ = 1;
	public float backgroundMusicVolume() { return backgroundMusicVolume_; }
	public void setBackgroundMusicVolume(float volume) { backgroundMusicVolume_ = volume; }
	public float BackgroundMusicVolume { get { return backgroundMusicVolume(); } set { setBackgroundMusicVolume(value); } }

	public void preloadBackgroundMusic(string filePath)
	{
		preloaded_.Add(filePath);
	}

	public void playBackgroundMusic(string filePath, bool loop)
	{
		backgroundMusic_ = filePath;
		backgroundMusicLooping_ = loop;
		backgroundMusicPlaying_ = true;
	}

	public void stopBackgroundMusic()
	{
		backgroundMusicPlaying_ = false;
	}

	public void preloadEffect(string filePath)
	{
		preloaded_.Add(filePath);
	}

	// returns the id of the sound played (its number in playedEffects_, from 1)
	public int playEffect(string filePath, float pitch, float pan, float gain)
	{
		playedEffects_.Add(new KeyValuePair<string, float>(filePath, gain * effectsVolume_));
		return playedEffects_.Count;
	}

	public CDSoundSource soundSourceForFile(string filePath)
	{
		CDSoundSource source = (CDSoundSource)new CDSoundSource().init();
		source.file_ = filePath;
		return source;
	}
}

public class CDSoundSource : NSObject
{
	internal string file_;
	internal bool isPlaying_;

	public bool looping;
	public float gain = 1;
	public float pitch = 1;

	public void play()
	{
		isPlaying_ = true;
	}

	public void stop()
	{
		isPlaying_ = false;
	}

	public override void dealloc()
	{
		isPlaying_ = false;
		base.dealloc();
	}
}
