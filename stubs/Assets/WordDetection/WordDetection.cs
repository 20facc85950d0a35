// Stand-in for the WordDetection kit's WordDetection: while detectionActive it listens to the
// SpectrumMicrophone, cuts what it hears into utterances (sound, then a short silence), compares each
// utterance's spectrum with the stored words' spectra, and raises WordDetectedEvent for the closest word
// when its score (0 for the same sound, up to 1) is within checkScore.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordDetection : MonoBehaviour
{
	public class WordEventArgs : EventArgs
	{
		public WordDetails Details;
	}

	const float SoundLevel = 0.02f;
	const float PauseSeconds = 0.3f;
	const int Bands = 32;

	public List<WordDetails> Words = new List<WordDetails>();
	public float checkScore = 0.2f;
	public bool detectionActive;
	public event EventHandler<WordEventArgs> WordDetectedEvent;

	SpectrumMicrophone m_mic;
	readonly List<float> m_utterance = new List<float>();
	float m_silence;

	void Start()
	{
		m_mic = FindObjectsOfType<SpectrumMicrophone>()[0];
	}

	void Update()
	{
		if (!detectionActive)
		{
			m_utterance.Clear();
			return;
		}
		float[] heard = m_mic.GetData(0);
		if (heard.Length == 0)
		{
			return;
		}
		double sum = 0;
		foreach (float s in heard)
		{
			sum += s * s;
		}
		bool sound = Math.Sqrt(sum / heard.Length) >= SoundLevel;
		if (!sound && m_utterance.Count == 0)
		{
			return;
		}
		m_utterance.AddRange(heard);
		m_silence = sound ? 0f : m_silence + (float)heard.Length / m_mic.SampleRate;
		if (m_silence >= PauseSeconds || m_utterance.Count >= SpectrumMicrophone.CaptureSize)
		{
			float[] utterance = m_utterance.ToArray();
			m_utterance.Clear();
			m_silence = 0f;
			Match(utterance);
		}
	}

	void Match(float[] utterance)
	{
		WordDetails best = null;
		float bestScore = float.MaxValue;
		foreach (WordDetails word in Words.ToArray())
		{
			if (word.Wave == null || word.SpectrumReal == null || word.SpectrumImag == null)
			{
				continue;
			}
			float[] wave = new float[word.Wave.Length];
			Array.Copy(utterance, wave, Math.Min(utterance.Length, wave.Length));
			float[] re = new float[word.SpectrumReal.Length];
			float[] im = new float[word.SpectrumImag.Length];
			m_mic.GetSpectrumData(wave, re, im, FFTWindow.Rectangular);
			float score = Score(Profile(word.SpectrumReal, word.SpectrumImag), Profile(re, im));
			if (score < bestScore)
			{
				bestScore = score;
				best = word;
			}
		}
		if (best != null && bestScore <= checkScore)
		{
			Debug.Log("[voice] heard " + best.Label + " (score " + bestScore.ToString("0.000") + ")");
			if (WordDetectedEvent != null)
			{
				WordDetectedEvent(this, new WordEventArgs { Details = best });
			}
		}
	}

	// The share of the spectrum's energy in each of Bands log-spaced bands from 80 Hz to 8 kHz, as square
	// roots (a unit vector); null for silence.
	float[] Profile(float[] re, float[] im)
	{
		double[] energy = new double[Bands];
		double total = 0;
		for (int k = 1; k < re.Length; k++)
		{
			double hz = k * (double)m_mic.SampleRate / (2 * re.Length);
			int band = (int)Math.Floor(Bands * Math.Log(hz / 80.0) / Math.Log(100.0));
			if (band >= 0 && band < Bands)
			{
				double e = re[k] * re[k] + im[k] * im[k];
				energy[band] += e;
				total += e;
			}
		}
		if (total <= 0)
		{
			return null;
		}
		float[] profile = new float[Bands];
		for (int b = 0; b < Bands; b++)
		{
			profile[b] = (float)Math.Sqrt(energy[b] / total);
		}
		return profile;
	}

	// 1 minus the profiles' overlap: 0 for the same sound, 1 for sounds with no band in common.
	static float Score(float[] a, float[] b)
	{
		if (a == null || b == null)
		{
			return 1f;
		}
		float overlap = 0f;
		for (int i = 0; i < a.Length; i++)
		{
			overlap += a[i] * b[i];
		}
		return 1f - overlap;
	}
}
