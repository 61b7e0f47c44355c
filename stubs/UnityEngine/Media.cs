// Plain stand-in of the Unity engine: web requests, waits, sound, particles, animation and text.
// No sound is played and nothing is drawn: each keeps what is set and how long it plays.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// A real HTTP GET; a coroutine that yields it resumes when it is done.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> _download;

		public WWW(string url) { _download = Task.Run(() => client.GetByteArrayAsync(url)); }

		public bool isDone { get { return _download.IsCompleted; } }
		byte[] bytes { get { return _download.IsCompletedSuccessfully ? _download.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return bytes.Length == 0 ? null : new Texture2D(bytes); } }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Plays until its clip's length has passed (after the delay, in samples at 44.1 kHz), or until Stop.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;
		public float maxDistance = 500;
		public bool loop;
		public bool playOnAwake = true;
		double _end = double.NegativeInfinity;

		public bool isPlaying { get { return clip != null && (loop || Host.time < _end); } }

		public void Play() { Play(0); }
		public void Play(ulong delay) { _end = clip == null ? double.NegativeInfinity : Host.time + delay / 44100.0 + clip.length; }
		public void Stop() { _end = double.NegativeInfinity; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}

	public class Animation : Component
	{
		public bool isPlaying { get; private set; }

		public bool Play() { return isPlaying = true; }
	}

	public class TextMesh : Component
	{
		public string text;
	}
}
