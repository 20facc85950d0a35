// Stand-in for the MediaPlayerCtrl video player kit: plays no picture; once ClipTime seconds of the
// engine's clock have passed since it was enabled, the clip has ended and OnEnd is called.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public delegate void VideoEnd();

	const float ClipTime = 2f;

	public VideoEnd OnEnd;

	float m_startTime;
	bool m_ended;

	void OnEnable()
	{
		m_startTime = Time.time;
		m_ended = false;
	}

	void Update()
	{
		if (!m_ended && Time.time - m_startTime >= ClipTime)
		{
			m_ended = true;
			if (OnEnd != null)
			{
				OnEnd();
			}
		}
	}
}
