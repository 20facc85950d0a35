// Stand-in for the WordDetection kit's SpectrumMicrophone: records from the engine's microphone into a
// ring buffer of CaptureSize samples (manual recording starts it afresh at position 0; passive recognition
// keeps it running), hands out what was heard, and computes spectra with a radix-2 FFT.
using System;
using UnityEngine;

public class SpectrumMicrophone : MonoBehaviour
{
	// Samples per second, and the ring buffer's length (a power of two, about two seconds).
	public int SampleRate = 16000;
	internal const int CaptureSize = 32768;

	const int MicSeconds = 10;

	float[] m_buffer = new float[CaptureSize];
	int m_position;
	float[] m_frame = new float[0];
	float m_frameTime = -1f;
	AudioClip m_clip;
	int m_micRead;
	bool m_manual;
	bool m_passive;

	void Update()
	{
		Pull();
	}

	public void StartManualRecording()
	{
		Array.Clear(m_buffer, 0, m_buffer.Length);
		m_position = 0;
		m_manual = true;
		StartMicrophone();
	}

	public void StopManualRecording()
	{
		Pull();
		m_manual = false;
		StopMicrophoneIfIdle();
	}

	public void StartPassiveRecognition()
	{
		m_passive = true;
		StartMicrophone();
	}

	public void StopPassiveRecognition()
	{
		m_passive = false;
		StopMicrophoneIfIdle();
	}

	// The samples heard in the latest frame (the microphone is mono, so every channel is the same).
	public float[] GetData(int channel)
	{
		Pull();
		return m_frame;
	}

	// The whole ring buffer; GetPosition is where the next sample goes.
	public float[] GetLastData()
	{
		Pull();
		return m_buffer;
	}

	public int GetPosition()
	{
		Pull();
		return m_position;
	}

	// The spectrum of wave (zero-padded to a power of two) for as many bins as real and imag hold. Only the
	// rectangular window (no weighting) is used by the callers.
	public void GetSpectrumData(float[] wave, float[] real, float[] imag, FFTWindow window)
	{
		int n = 1;
		while (n < wave.Length)
		{
			n <<= 1;
		}
		double[] re = new double[n];
		double[] im = new double[n];
		for (int i = 0; i < wave.Length; i++)
		{
			re[i] = wave[i];
		}
		FFT(re, im);
		for (int k = 0; k < real.Length && k < n; k++)
		{
			real[k] = (float)re[k];
			imag[k] = (float)im[k];
		}
	}

	// In-place iterative radix-2 Cooley-Tukey transform; the length must be a power of two.
	static void FFT(double[] re, double[] im)
	{
		int n = re.Length;
		for (int i = 1, j = 0; i < n; i++)
		{
			int bit = n >> 1;
			for (; (j & bit) != 0; bit >>= 1)
			{
				j ^= bit;
			}
			j ^= bit;
			if (i < j)
			{
				(re[i], re[j]) = (re[j], re[i]);
				(im[i], im[j]) = (im[j], im[i]);
			}
		}
		for (int len = 2; len <= n; len <<= 1)
		{
			double angle = -2 * Math.PI / len;
			for (int i = 0; i < n; i += len)
			{
				for (int k = 0; k < len / 2; k++)
				{
					double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
					int a = i + k, b = a + len / 2;
					double xr = re[b] * wr - im[b] * wi, xi = re[b] * wi + im[b] * wr;
					re[b] = re[a] - xr;
					im[b] = im[a] - xi;
					re[a] += xr;
					im[a] += xi;
				}
			}
		}
	}

	void StartMicrophone()
	{
		if (m_clip == null)
		{
			m_clip = Microphone.Start(null, true, MicSeconds, SampleRate);
			m_micRead = 0;
		}
	}

	void StopMicrophoneIfIdle()
	{
		if (!m_manual && !m_passive && m_clip != null)
		{
			Microphone.End(null);
			m_clip = null;
		}
	}

	// Once a frame: copies the samples the microphone has recorded since the last read into the ring
	// buffer, and keeps them as the frame's data.
	void Pull()
	{
		if (m_frameTime == Time.realtimeSinceStartup)
		{
			return;
		}
		m_frameTime = Time.realtimeSinceStartup;
		m_frame = new float[0];
		if (m_clip == null)
		{
			return;
		}
		int clipLength = MicSeconds * SampleRate;
		int written = Microphone.GetPosition(null);
		int count = (written - m_micRead + clipLength) % clipLength;
		if (count == 0)
		{
			return;
		}
		m_frame = new float[count];
		m_clip.GetData(m_frame, m_micRead);
		m_micRead = written;
		foreach (float sample in m_frame)
		{
			m_buffer[m_position] = sample;
			m_position = (m_position + 1) % m_buffer.Length;
		}
	}
}
