// Stand-in for the engine's AudioClip, AudioSource, Microphone and FFTWindow. Clips keep real float samples;
// the microphone hands out the WAV queued by Hear as simulated time passes, silence otherwise;
// AudioSource.Play prints what it plays.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum FFTWindow
	{
		Rectangular = 0
	}

	public class AudioClip : Object
	{
		// Interleaved samples, samples * channels long.
		internal float[] data;
		internal int channels;
		internal int frequency;

		AudioClip(string name, int lengthSamples, int channels, int frequency)
		{
			this.name = name;
			samples = lengthSamples;
			this.channels = channels;
			this.frequency = frequency;
			data = new float[lengthSamples * channels];
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			// A channel count or frequency of zero or less also raises the length message here;
			// the engine gives each of the three checks its own message.
			if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
				throw new ArgumentException("Length of created clip must be larger than 0");
			return new AudioClip(name, lengthSamples, channels, frequency);
		}

		public int samples { get; }

		public float length => (float)samples / frequency;

		// Reads data.Length values from sample offsetSamples on, wrapping round the clip as the engine does.
		public bool GetData(float[] data, int offsetSamples)
		{
			// Reading the microphone's recording clip first writes into it the samples due by the
			// simulated clock, which a real device would already have delivered. Any other clip is
			// left as it is.
			Microphone.Fill(this);
			if (this.data.Length == 0)
				return false;
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length; i++)
				data[i] = this.data[(start + i) % this.data.Length];
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (this.data.Length == 0)
				return false;
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length; i++)
				this.data[(start + i) % this.data.Length] = data[i];
			return true;
		}

		// A mono clip from a RIFF WAV file: PCM 8/16/24/32-bit or IEEE float, channels mixed down.
		internal static AudioClip FromWav(string name, byte[] wavBytes)
		{
			float[] mono = ReadWav(wavBytes, out int frequency);
			AudioClip clip = new AudioClip(name, mono.Length, 1, frequency);
			clip.data = mono;
			return clip;
		}

		internal static float[] ReadWav(byte[] b, out int frequency)
		{
			if (b.Length < 12 || BitConverter.ToUInt32(b, 0) != 0x46464952 || BitConverter.ToUInt32(b, 8) != 0x45564157)
				throw new InvalidDataException("Not a RIFF WAVE file");
			int format = 0, channels = 0, bits = 0, dataStart = -1, dataLength = 0;
			frequency = 0;
			for (int pos = 12; pos + 8 <= b.Length;)
			{
				uint id = BitConverter.ToUInt32(b, pos);
				int size = BitConverter.ToInt32(b, pos + 4);
				int body = pos + 8;
				if (id == 0x20746D66) // "fmt "
				{
					format = BitConverter.ToUInt16(b, body);
					channels = BitConverter.ToUInt16(b, body + 2);
					frequency = BitConverter.ToInt32(b, body + 4);
					bits = BitConverter.ToUInt16(b, body + 14);
					if (format == 0xFFFE && size >= 26)
						format = BitConverter.ToUInt16(b, body + 24);
				}
				else if (id == 0x61746164) // "data"
				{
					dataStart = body;
					dataLength = Math.Min(size < 0 ? int.MaxValue : size, b.Length - body);
					break;
				}
				pos = body + size + (size & 1);
			}
			if (channels <= 0 || frequency <= 0 || dataStart < 0 || (format != 1 && format != 3))
				throw new InvalidDataException("Unsupported WAV format");
			int bytesPerSample = bits / 8;
			int frames = dataLength / (bytesPerSample * channels);
			float[] mono = new float[frames];
			for (int f = 0; f < frames; f++)
			{
				float sum = 0f;
				for (int c = 0; c < channels; c++)
				{
					int p = dataStart + (f * channels + c) * bytesPerSample;
					sum += ReadSample(b, p, format, bits);
				}
				mono[f] = sum / channels;
			}
			return mono;
		}

		static float ReadSample(byte[] b, int p, int format, int bits)
		{
			if (format == 3)
				return bits == 64 ? (float)BitConverter.ToDouble(b, p) : BitConverter.ToSingle(b, p);
			switch (bits)
			{
				case 8: return (b[p] - 128) / 128f;
				case 16: return BitConverter.ToInt16(b, p) / 32768f;
				case 24: return ((b[p] | (b[p + 1] << 8) | (b[p + 2] << 16)) << 8 >> 8) / 8388608f;
				case 32: return BitConverter.ToInt32(b, p) / 2147483648f;
				default: throw new InvalidDataException("Unsupported WAV sample size " + bits);
			}
		}
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartTime;
		int m_TimeSamples;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }

		static float Now => Time.realtimeSinceStartup;

		// Playing until the clip's length has passed on the simulated clock (for ever when looping).
		internal bool isPlaying
		{
			get
			{
				if (m_Playing && (clip == null || (!loop && Now - m_StartTime >= clip.length)))
					m_Playing = false;
				return m_Playing;
			}
		}

		public int timeSamples
		{
			get
			{
				if (!isPlaying)
					return m_TimeSamples;
				// The position comes from the simulated clock alone, not from any playback. For
				// example, 0.5 s after Play at 44100 Hz gives 22050, taken modulo the clip's
				// length when looping.
				int played = (int)((Now - m_StartTime) * clip.frequency);
				return loop ? played % clip.samples : played;
			}
			set
			{
				m_TimeSamples = value;
				if (isPlaying)
					m_StartTime = Now - (float)value / clip.frequency;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			Console.Out.WriteLine("[audio] play " + clip.name);
			m_StartTime = Now - (float)m_TimeSamples / clip.frequency;
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_TimeSamples = 0;
		}
	}

	public static class Microphone
	{
		const string DeviceName = "Built-in Microphone";

		static readonly Queue<(float[] samples, int frequency)> s_Heard = new Queue<(float[], int)>();
		static AudioClip s_Clip;
		static float[] s_Source;
		static bool s_Loop;
		static bool s_Recording;
		static float s_StartTime;
		static int s_Written;
		static int s_SourceStart;

		/// <summary>
		/// This is always the one device, where the engine lists the machine's microphones.
		/// </summary>
		public static string[] devices => new[] { DeviceName };

		// Host-facing: the WAV file the microphone hears at the next recording.
		public static void Hear(string wavPath)
		{
			float[] samples = AudioClip.ReadWav(File.ReadAllBytes(wavPath), out int frequency);
			s_Heard.Enqueue((samples, frequency));
		}

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			// The device name is not looked at here, nor in End, IsRecording or GetPosition, so
			// every name reaches the one simulated device. The engine picks a device by this name,
			// with null for the default.
			End(deviceName);
			s_Clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
			s_Source = null;
			s_Loop = loop;
			s_StartTime = Time.realtimeSinceStartup;
			s_Written = s_SourceStart = 0;
			s_Recording = true;
			return s_Clip;
		}

		public static void End(string deviceName)
		{
			Fill(s_Clip);
			s_Recording = false;
		}

		public static bool IsRecording(string deviceName)
		{
			Fill(s_Clip);
			return s_Recording;
		}

		public static int GetPosition(string deviceName)
		{
			Fill(s_Clip);
			return s_Clip == null ? 0 : s_Written % s_Clip.samples;
		}

		// Any rate is supported: the engine reports 0 and 0.
		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
		{
			minFreq = 0;
			maxFreq = 0;
		}

		// Writes the samples due by now into the recording clip.
		internal static void Fill(AudioClip clip)
		{
			if (!s_Recording || clip == null || clip != s_Clip)
				return;
			int due = (int)Math.Max(0.0, (Time.realtimeSinceStartup - s_StartTime) * (double)clip.frequency);
			if (!s_Loop && due >= clip.samples)
			{
				due = clip.samples;
				s_Recording = false;
			}
			// A queued sound is heard once the sound before it has ended (a recording starts with one),
			// so a running recording hears the next word said.
			if (due > s_Written && s_Heard.Count > 0 && (s_Source == null || s_Written >= s_SourceStart + s_Source.Length))
			{
				s_Source = Resample(s_Heard.Dequeue(), clip.frequency);
				s_SourceStart = s_Written;
			}
			for (; s_Written < due; s_Written++)
			{
				int i = s_Written - s_SourceStart;
				clip.data[s_Written % clip.samples] = s_Source != null && i < s_Source.Length ? s_Source[i] : 0f;
			}
		}

		// Linear resampling to the recording rate.
		static float[] Resample((float[] samples, int frequency) heard, int frequency)
		{
			float[] src = heard.samples;
			if (heard.frequency == frequency || src.Length == 0)
				return src;
			double step = (double)heard.frequency / frequency;
			float[] dst = new float[(int)(src.Length / step)];
			for (int i = 0; i < dst.Length; i++)
			{
				double p = i * step;
				int j = (int)p;
				float t = (float)(p - j);
				dst[i] = j + 1 < src.Length ? src[j] + (src[j + 1] - src[j]) * t : src[Math.Min(j, src.Length - 1)];
			}
			return dst;
		}

		// Engine statics back to their start (Player.Reset).
		internal static void Reset()
		{
			s_Heard.Clear();
			s_Clip = null;
			s_Source = null;
			s_Recording = false;
			s_Written = s_SourceStart = 0;
		}
	}
}
