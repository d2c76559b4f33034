// Stand-in for Unity's audio (AudioClip, AudioSource) and Handheld: nothing is heard; a source plays for its
// clip's length (0 for the blank clips Resources hands out) or until stopped when looping.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		float m_startTime;
		bool m_playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public int priority { get; set; }
		public float volume { get; set; } = 1f;

		public bool isPlaying
		{
			get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); }
		}

		public void Play()
		{
			m_startTime = Time.time;
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}

	public static class Handheld
	{
		// no vibration motor here (SystemInfo.supportsVibration is false)
		public static void Vibrate()
		{
		}
	}
}
