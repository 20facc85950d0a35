// Stand-in for the MediaPlayerCtrl video player kit: plays no picture; once clipTime seconds of the
// engine's clock have passed since it was enabled, the clip has ended and OnEnd is called.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public delegate void VideoEnd();

	public VideoEnd OnEnd;
	public float clipTime = 2f;

	float m_startTime;
	bool m_ended;

	void OnEnable()
	{
		m_startTime = Time.time;
		m_ended = false;
	}

	void Update()
	{
		if (!m_ended && Time.time - m_startTime >= clipTime)
		{
			m_ended = true;
			if (OnEnd != null)
			{
				OnEnd();
			}
		}
	}
}
