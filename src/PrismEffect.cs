/*
 * Drives the _Focus float of this Graphic's material as a sine wave between -100 and 100, and
 * restores the value it had at enable time on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrismEffect : MonoBehaviour
{
	Graphic mWidget;
	float mDefault;

	[Range(-10f, 10f)]
	public float rate = 1f;

	void OnEnable()
	{
		mWidget = GetComponent<Graphic>();

		if (mWidget)
		{
			mDefault = mWidget.material.GetFloat("_Focus");
		}
	}

	void OnDisable()
	{
		if (mWidget)
		{
			mWidget.material.SetFloat("_Focus", mDefault);
		}
	}

	void Update()
	{
		float val = Mathf.Sin(Time.time * rate) * 100f;

		if (mWidget)
		{
			mWidget.material.SetFloat("_Focus", val);
		}
	}
}
