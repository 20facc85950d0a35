/*
 * Toggles between play and pause: a click calls Stop or Play, and both route through PlayingState.
 * PlayingState swaps the visible icon and fires playButton with the new state. Subclasses override
 * Stop and OnClick to add behaviour around this.
 */
using UnityEngine;

using UnityEngine.UI;



public class PlayPauseButton : PanelWrapper {

	public Image playIcon;

	public Image pauseIcon;

	public Sprite recording;

	public Sprite normal;

	public Button button;

	public EventDispatcher<bool> playButton = new EventDispatcher<bool>();

	public bool playing = false;

	public SelectedAnimationDialog selectedAnimationDialog;

	public TimelineManager tLine;

	public AlertDialog aDialog;

	public bool isBehaviorBuilder = false;

	public Image offlinePauseIcon;



	protected override void InitializePanel(){

		button.onClick.AddListener(OnClick);

		base.InitializePanel();

	}



	public virtual void Stop(){

		PlayingState(false);

	}



	public void Play(){

		PlayingState(true);



		// The analytics event is sent only outside the behavior builder.
		if(!isBehaviorBuilder){

			SwrveManager.Instance.SendEvent("Rag Doll|Play and Pause Video|Play");

		}

	}



	// Swaps background icon 

	public void Record(bool _rec) {

		// Ending a recording resets the icons and the playing flag directly, without firing
		// playButton.
		button.image.sprite = _rec ? recording : normal;

		if (!_rec) {

			playIcon.gameObject.SetActive (true);

			pauseIcon.gameObject.SetActive (false);

			playing = false;		//Force (our) buttons to behave

		}

	}



	private void PlayingState(bool play){

		playing = play;



		if(playing){

			playIcon.gameObject.SetActive(false);

			// In the behavior builder while offline a separate pause icon is used instead of the
			// normal one.
			if (isBehaviorBuilder && buildBehavior.isOffline) {

				offlinePauseIcon.gameObject.SetActive (true);

			} else {

				pauseIcon.gameObject.SetActive (true);

			}

		}else{

			playIcon.gameObject.SetActive(true);

			if (isBehaviorBuilder && buildBehavior.isOffline) {

				offlinePauseIcon.gameObject.SetActive (false);

			} else {

				pauseIcon.gameObject.SetActive (false);

			}



			// Only a stop advances the tutorial.
			if(TutorialManager.ACTIVE){

				TutorialManager.instance.ProgressToNext(this.name);

			}

		}



		playButton.FireEvent(playing);

	}



	virtual protected void OnClick(){

		if(playing){

			Stop();

		}else{

			Play();

		}

	}

}
