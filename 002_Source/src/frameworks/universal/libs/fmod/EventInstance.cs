/*
 * An event instance wrapping one SimpleAudioEngine sound source; start, stop, setVolume and
 * release forward to it and do nothing when it is null.
 */
namespace FMOD.Studio
{
	public static class STOP_MODE { public const int ALLOWFADEOUT = 0; }

	public class EventInstance
	{
		/// <summary>
		/// Leaves instance null; SoundManager's bike subclass builds on this and manages its own
		/// sources.
		/// </summary>
		internal EventInstance ()
		{
		}
		
		internal EventInstance (string name)
		{
			instance = SimpleAudioEngine.sharedEngine ().soundSourceForFile (name);
		}

        internal CDSoundSource instance;

        public virtual void start ()
		{
			instance?.play();
		}

        public virtual void stop (int flag)
		{
			instance?.stop();
		}

        public virtual void setVolume (float volume)
		{
			if (instance != null) {
				instance.gain = volume;
			} 
		}
		
		public virtual void release()
		{
			if (instance != null)
				instance.dealloc ();
	   }
	}
}
