// Stand-in for the WordDetection kit's WordDetails: one stored word: its label, recorded wave, the clip
// made from it, and the wave's spectrum (real and imaginary parts, half the wave's length).
using UnityEngine;

public class WordDetails
{
	public string Label = string.Empty;
	public float[] Wave;
	public AudioClip Audio;
	public float[] SpectrumReal;
	public float[] SpectrumImag;
}
