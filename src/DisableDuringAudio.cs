using UnityEngine;

/// <summary>
/// Sits on the tutorial's voice-over object, whose AudioSource the sequencer plays its lines on.
/// talking stays true from the frame a new line is put on the source until that line's length has
/// passed (audio time, which a paused game does not stop), or until StopVO cuts it off.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class DisableDuringAudio : MonoBehaviour
{
	public bool talking;

	private AudioSource m_voice;
	private AudioClip m_line;
	private float m_lineEnd;

	void Awake()
	{
		m_voice = GetComponent<AudioSource>();
	}

	void Update()
	{
		// The sequencer sets a new clip for every line it plays.
		if (m_voice.clip != m_line)
		{
			m_line = m_voice.clip;
			if (m_line != null)
				m_lineEnd = Time.realtimeSinceStartup + m_line.length;
		}
		talking = m_line != null && Time.realtimeSinceStartup < m_lineEnd;
	}

	/// <summary>
	/// Stops the current line. The clip is taken off the source, so the next line is seen as new
	/// even when it is the same clip.
	/// </summary>
	public void StopVO()
	{
		m_voice.Stop();
		m_voice.clip = null;
		m_line = null;
		talking = false;
	}
}
