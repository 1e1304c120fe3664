// Plain stand-in for the Unity engine (not the engine itself): audio sources and clips as plain
// holders; nothing is heard. A source plays for its clip's length unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		private bool playing;
		private float startedAt;
		private float playedBefore;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying {
			get { return playing && (loop || clip != null && playedBefore + Time.realtimeSinceStartup - startedAt < clip.length); }
		}

		public void Play ()
		{
			if (!playing) {
				startedAt = Time.realtimeSinceStartup;
				playing = true;
			}
		}

		public void Pause ()
		{
			if (playing) {
				playedBefore += Time.realtimeSinceStartup - startedAt;
				playing = false;
			}
		}

		public void Stop ()
		{
			playing = false;
			playedBefore = 0;
		}
	}
}
