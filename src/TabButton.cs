/*
 * Wraps the sibling Button as a tab that, when selected, shows its highlight and cannot be
 * clicked, then restores the remembered interactable state when deselected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof (Button))]
public class TabButton : MonoBehaviour
{
	public GameObject selected;

	/// <summary>
	/// Holds the last interactable state set from outside, which Selected(false) restores.
	/// </summary>
	bool _enabled;

	Button _button;
	Button button
	{
		get
		{
			// Fetched lazily so the property works even if it is used before Awake.
			if (_button == null)
			{
				_button = GetComponent<Button>();
			}
			return _button;
		}

		set { _button = value; }
	}

	void Awake()
	{
		button = GetComponent<Button>();
		_enabled = button.interactable;
	}

	public bool interactable
	{
		set { _enabled = button.interactable = value; }
		get { return button.interactable; }
	}

	public void Selected(bool s)
	{
		if (s)
		{
			button.interactable = false;
			selected.SetActive(true);
		}
		else
		{
			button.interactable = _enabled;
			selected.SetActive(false);
		}
	}

	public void AddListener(UnityAction action)
	{
		button.onClick.AddListener(action);
	}

	public void RemoveAllListeners()
	{
		button.onClick.RemoveAllListeners();
	}

}
