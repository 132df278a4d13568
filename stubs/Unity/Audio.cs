// Stand-in for the Unity engine's sound: AudioClip (a named placeholder with a length), AudioSource
// (prints what it plays) and AudioListener (the master volume). No sound device.
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float length_;

		// host side: the player makes the clips.
		public AudioClip(string name, float lengthSeconds) { this.name = name; length_ = lengthSeconds; }

		public float length { get { return length_; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float volume_ = 1f;
		public float volume { get { return volume_; } set { volume_ = value < 0f ? 0f : value > 1f ? 1f : value; } }
		public float pan;
		public int priority = 128;
		public bool playOnAwake = true;
		public bool loop;
		bool playing;
		double endTime;

		public bool isPlaying { get { return playing && Engine.time < endTime; } }

		public void Play()
		{
			if (clip == null) return;
			Print(clip);
			playing = true;
			endTime = Engine.time + clip.length;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Print(clip); }

		public void Stop() { playing = false; }

		void Print(AudioClip c)
		{
			Engine.Print("[audio] play " + c.name + " volume " + volume.ToString("0.##", CultureInfo.InvariantCulture) + " " + tag);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
