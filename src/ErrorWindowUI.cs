/*
 * Plays the "error" sound when an sfxManager instance exists, then shows the given message in the
 * error label.
 */
using UnityEngine;
using GameplayControllers;

public class ErrorWindowUI : ADisplayWindow {
	[SerializeField] private GameObject window;
	[SerializeField] private UILabel errorLabel;

	public void ShowError(string errorMessage){
		if(sfxManager.instance != null){
			sfxManager.instance.Play("error");
		}
		errorLabel.text = errorMessage;
	}
}
