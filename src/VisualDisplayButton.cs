/*
 * Shows a TriggerButton as an image by loading the sprite named by its buttonName from
 * BB_VisualButtons and tinting it with its color. A click reports that trigger through
 * CompleteButtonTrigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualDisplayButton : MonoBehaviour {

	public TriggerButton trigger;
	Button m_button; 

	[SerializeField]
	Image m_image;

	public void Initialize(TriggerButton baseTrigger)
	{
		trigger = baseTrigger;

		m_button = GetComponent<Button>();
		m_button.onClick.AddListener(OnClick);

		m_image.sprite = (Sprite)Resources.Load("BB_VisualButtons/" + trigger.buttonName, typeof(Sprite));
		m_image.color = trigger.buttonColor;
	}

	void OnClick()
	{
		buildBehavior.instance.CompleteButtonTrigger(trigger);
	}
}
