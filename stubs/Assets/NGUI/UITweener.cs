// Stand-in for the NGUI kit's UITweener: while enabled it moves its factor from 0 to 1 (or back when
// reversed) over duration seconds of the engine's clock in Update, samples the tween, and at the end
// disables itself and runs onFinished with current set to itself.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_factor;
	float m_direction = 1f;
	bool m_started;
	float m_lastTime;

	protected abstract void OnUpdate(float factor);

	public void PlayForward()
	{
		Play(1f);
	}

	public void PlayReverse()
	{
		Play(-1f);
	}

	void Play(float direction)
	{
		m_direction = direction;
		if (!enabled)
		{
			enabled = true;
			m_started = false;
		}
	}

	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		OnUpdate(m_factor);
	}

	void Update()
	{
		// Unscaled time, as the kit tweens by default.
		float now = Time.realtimeSinceStartup;
		if (!m_started)
		{
			m_started = true;
			m_lastTime = now;
		}
		float delta = now - m_lastTime;
		m_lastTime = now;
		m_factor = Mathf.Clamp(m_factor + (duration > 0f ? m_direction * delta / duration : m_direction), 0f, 1f);
		OnUpdate(m_factor);
		if (m_factor != (m_direction > 0f ? 1f : 0f))
		{
			return;
		}
		enabled = false;
		current = this;
		EventDelegate.Execute(onFinished);
		current = null;
	}
}
