/*
 * Adds a countdown before recording. From idle a click starts CountdownTimer, during the countdown
 * a click cancels it, and while playing a click stops. running marks the countdown phase and
 * playing the recording phase, so OnClick, OnDisable and NotTracked check both.
 */
using System.Collections;

using UnityEngine;

using UnityEngine.UI;



public class RecordStopButton : PlayPauseButton {

	public Text countdown;

	public AudioSource beepSFX;

	public bool running = false;

	public PlayPauseButton playPause;

	public Button saveAnimButton;

	public float duration = 5f;



	private void OnDisable(){

		if(playing){

			Stop();

		}else if(running){

			running = false;

			StopAllCoroutines();

			countdown.gameObject.SetActive(false);

			Stop();

		}

	}



	public override void Stop(){

        playPause.Interactable = true;

		base.Stop();

		saveAnimButton.interactable = true;

	}



	protected override void OnClick(){

		if (playing) {

			Stop ();

			saveAnimButton.interactable = true;

		} else if (running) {

			running = false;

			StopAllCoroutines ();

			countdown.gameObject.SetActive (false);



			Stop ();

			saveAnimButton.interactable = true;

		} else {

			saveAnimButton.interactable = false;

			StartCoroutine (CountdownTimer (duration));

		}

	}



	private IEnumerator CountdownTimer(float duration){

		playPause.Stop();

        playPause.Interactable = false;

		playIcon.gameObject.SetActive (false);

		pauseIcon.gameObject.SetActive(false);

		countdown.gameObject.SetActive(true);

		running = true;



		int display = -1;



		countdown.text = Mathf.CeilToInt(duration).ToString();



		// With duration 5 the text starts at 5, and as the remaining time crosses each whole
		// second it beeps at 5, 4, 3, 2, 1 and finally 0. Play then runs.
		while(running && duration > 0f){

			yield return null;



			duration -= Time.deltaTime;



			if(display != Mathf.CeilToInt(duration)){

				display = Mathf.CeilToInt(duration);

				countdown.text = display.ToString();



				beepSFX.Play();

			}

		}



		running = false;



		countdown.gameObject.SetActive(false);



		Play();

	}



	/// <summary>
	/// Stops any countdown or recording first, so the following OnClick always starts a new
	/// countdown.
	/// </summary>
	public void Tracked(){

		NotTracked();

		OnClick();

	}



	public void NotTracked(){

		if(playing || running){

			OnClick();

		}

	}

}
