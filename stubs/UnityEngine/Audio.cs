// Stand-in for the Unity engine's audio: nothing is heard; Play prints a line, and a clip plays
// for its length in unscaled time. Not Unity's code.
using System;

namespace UnityEngine {
	// A blank placeholder: a name and a length in seconds.
	public class AudioClip : Object {
		public float length;
	}
	
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake;
		public bool mute;
		
		private bool m_playing;
		private float m_startTime;
		
		public bool isPlaying {
			get { return m_playing && (loop || Time.unscaledTime - m_startTime < clip.length); }
		}
		
		public void Play() {
			m_playing = true;
			m_startTime = Time.unscaledTime;
			Console.WriteLine("audio: " + name + " plays " + clip.name + (mute ? " (muted)" : ""));
		}
		
		public void Stop() {
			m_playing = false;
		}
	}
}
