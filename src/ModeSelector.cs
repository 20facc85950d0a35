/*
 * Drives a radial pop-out menu of mode buttons: clicking the current-mode button fans the others
 * out along evenly spaced directions, and clicking one of them copies its icons and mode onto the
 * current-mode button, fires modeSelected and folds the menu back. OpenPieMenu queues a
 * ButtonCascade, which queues one ButtonAnimation per button. Update steps every queued enumerator
 * by hand each frame. The cascade reads activeChildren and normals, which DirectionVectors fills.
 */
using UnityEngine;

using UnityEngine.UI;

using System.Collections;

using System.Collections.Generic;



public class ModeSelector : ModalDialog {

	public enum MODE 	{

		PELROLIX,

		LIGHTS,

		SLIDERS,

		NONE,

		DECISIONS,

		TRIGGERS,

		OUTPUT,

		FILES

	}



	public EventDispatcher<MODE> modeSelected = new EventDispatcher<MODE>();



	public GameObject flipOut;



	public ModeButton currentMode;

	public ModeButton mode1;

	public ModeButton mode2;

	public ModeButton mode3;

	public ModeButton mode4;

	private ModeButton lastMode;



	private bool isOnBehavior = false;



	public Button cancelButton;



	public GameObject retractSFX;

	public GameObject extendSFX;



	private bool pieOpen = false;

	public int openSlots = 3;



	public RectTransform[] children;

	private Vector2[] normals;



	private List<RectTransform> activeChildren;



	/// <summary>
	/// Static, so it outlives this component: only the first enable on the behavior page opens
	/// mode1, and later enables replay lastMode instead.
	/// </summary>
	public static bool startInFiles = true;



	/// <summary>
	/// Stays NONE until the menu opens with more children than openSlots. From then on it holds the
	/// current mode, and that mode's button is left out of the fan.
	/// </summary>
	private MODE skipMode = MODE.NONE;

	public float distance = 180f;

	public float cascadeDelay = 0.05f;

	public float duration = 0.33f;

	public float startAngle;

	public float endAngle = 90f;



	private List<IEnumerator> coroutines = new List<IEnumerator>();



	protected override void InitializePanel(){

		base.InitializePanel();

		currentMode.onClick.AddListener(ClickCurrentMode);

		mode1.onClick.AddListener(ModeClicked);

		mode2.onClick.AddListener(ModeClicked);

		mode3.onClick.AddListener(ModeClicked);

		if(mode4 != null){

			mode4.onClick.AddListener(ModeClicked);

		}

		cancelButton.onClick.AddListener(CancelClicked);

		cancelButton.gameObject.SetActive(false);



		// Runs with skipMode still NONE, so every non-null child gets a direction and stays hidden
		// until a cascade shows it.
		DirectionVectors();



		PageManagerSingleton pm = PageManagerSingleton.Instance;

		pm.pelrolixConnectedEvent.AddListener(OnPelrolixConnected);

	}





	/// <summary>
	/// Several modes share a button's icons, so mode1 serves both PELROLIX and FILES, mode2 both
	/// LIGHTS and DECISIONS, mode3 both SLIDERS and TRIGGERS.
	/// </summary>
	public void SetMode(MODE mode){

		switch(mode){

		case MODE.PELROLIX:

			currentMode.CopyIcons(mode1);

			break;

		case MODE.LIGHTS:

			currentMode.CopyIcons(mode2);

			break;

		case MODE.SLIDERS:

			currentMode.CopyIcons(mode3);

			break;

		case MODE.FILES:

			currentMode.CopyIcons(mode1);

			break;

		case MODE.DECISIONS:

			currentMode.CopyIcons(mode2);

			break;

		case MODE.TRIGGERS:

			currentMode.CopyIcons(mode3);

			break;

		case MODE.OUTPUT:

			currentMode.CopyIcons(mode4);

			break;

		}

		bool moveState = !PageManagerSingleton.Instance.Practice;

		mode1.SetNormalIcon(moveState);

		mode2.SetNormalIcon(moveState);

		mode3.SetNormalIcon(moveState);

		if(mode4 != null){

			mode4.SetNormalIcon(moveState);

		}

		currentMode.SetNormalIcon(moveState);

	}



	private void OnEnable(){

		isOnBehavior = PageManagerSingleton.Instance.CurrentPage == PageManagerSingleton.PAGE.BEHAVIOR;



		bool moveState = !PageManagerSingleton.Instance.Practice;

		mode1.SetNormalIcon(moveState);

		mode2.SetNormalIcon(moveState);

		mode3.SetNormalIcon(moveState);

		if(mode4 != null){

			mode4.SetNormalIcon(moveState);

		}



		if(isOnBehavior){

			if(startInFiles){

				ModeClicked(mode1);

				startInFiles = false;

			}else if(lastMode != null){

				ModeClicked(lastMode);

			}

		}



		currentMode.SetNormalIcon(moveState);

	}



	private void OnPelrolixConnected(bool connect, PelrolixConfig config){

		bool moveState = !PageManagerSingleton.Instance.Practice;

		// Without a connection the buttons get false even outside practice, unlike in SetMode and
		// OnEnable.
		if(!PageManagerSingleton.Instance.Connected){

			moveState = false;

		}

		mode1.SetNormalIcon(moveState);

		mode2.SetNormalIcon(moveState);

		mode3.SetNormalIcon(moveState);

		if(mode4 != null){

			mode4.SetNormalIcon(moveState);

		}

		currentMode.SetNormalIcon(moveState);

	}



	private void Start(){

		RectTransform cancelRect = cancelButton.transform as RectTransform;

		// Sized to the whole screen so that a tap anywhere outside the fanned buttons reaches
		// CancelClicked and closes the menu.
		cancelRect.sizeDelta = new Vector2(Screen.width, Screen.height);

	}



	private void OpenPieMenu(bool open){

		// An unchanged state does nothing, so closing an already closed menu from ModeClicked or
		// CancelClicked queues no cascade.
		if(pieOpen != open){

			pieOpen = open;



			// While the menu is open its own group ignores its parents, so its buttons stay
			// clickable even though the parent canvas is made non-interactable.
			canvasGroup.ignoreParentGroups = pieOpen;

			parentCanvas.interactable = !pieOpen;



			coroutines.Clear();



			coroutines.Add(ButtonCascade(cascadeDelay, pieOpen));



			cancelButton.gameObject.SetActive(pieOpen);

			flipOut.SetActive(pieOpen);



			retractSFX.SetActive(!pieOpen);

			extendSFX.SetActive(pieOpen);



			// Recomputing after queuing the cascade still works: the cascade's body runs only at
			// its first MoveNext in Update, and by then activeChildren and normals hold the new
			// set.
			if(open && children.Length > openSlots){

				skipMode = currentMode.mode;



				DirectionVectors();

			}

		}

	}

	

	private void CancelClicked(){

		OpenPieMenu(false);

	}



	private void ModeClicked(ModeButton button){

		modeSelected.FireEvent(button.mode);

		currentMode.normalIcon = button.normalIcon;

		currentMode.practiceIcon = button.practiceIcon;

		currentMode.mode = button.mode;

		currentMode.SetIcon(button.currentIcon);



		lastMode = button;



		switch (button.mode) {

		case MODE.PELROLIX:

			SwrveManager.Instance.SendEvent("Rag Doll|Options|Animation Builder|Builder");

			break;

		case MODE.LIGHTS:

			SwrveManager.Instance.SendEvent("Rag Doll|Options|Colors|Colors");

			break;

		case MODE.SLIDERS:

			SwrveManager.Instance.SendEvent("Rag Doll|Options|Motion Slider|Motion");

			break;

		}

		

		OpenPieMenu(false);



		if (TutorialManager.ACTIVE) {

			TutorialManager.instance.ProgressToNext(button.name);

		}

	}



	private void ClickCurrentMode(ModeButton button){

		OpenPieMenu(!pieOpen);



		// On these models any button holding PELROLIX is disabled; other models leave
		// interactable as it was.
		if((PageManagerSingleton.Instance.currentPelrolix.model == PelrolixConfig.MODEL.OTHER || PageManagerSingleton.Instance.currentPelrolix.model == PelrolixConfig.MODEL.G16DRONE)){

			if(mode1.mode == MODE.PELROLIX){

				mode1.button.interactable = false;

			}else{

				mode1.button.interactable = true;

			}

			if(mode2.mode == MODE.PELROLIX){

				mode2.button.interactable = false;

			}else{

				mode2.button.interactable = true;

			}

			if(mode3.mode == MODE.PELROLIX){

				mode3.button.interactable = false;

			}else{

				mode3.button.interactable = true;

			}

			if(mode4 != null){

				if(mode4.mode == MODE.PELROLIX){

					mode4.button.interactable = false;

				}else{

					mode4.button.interactable = true;

				}

			}

		}



		if (TutorialManager.ACTIVE) {

			TutorialManager.instance.ProgressToNext(button.name);

		}

	}



	/// <summary>
	/// Spreads directions evenly from startAngle to endAngle over the children whose mode isn't
	/// skipMode. With startAngle 0, endAngle 90 and three active children, increment is 0.5 and the
	/// angles are 0, 45 and 90. Rotating (0,-1) about z by those angles gives (0,-1), about
	/// (0.71,-0.71) and (1,0). A lone child gets the middle angle.
	/// </summary>
	private void DirectionVectors(){

		float lastNormalized = 0f;

		float increment = 0f;



		activeChildren = new List<RectTransform>();



		for(int i=0;i<children.Length;++i){

			RectTransform child = children[i];

			if(child != null){

				ModeButton modeButton = child.gameObject.GetComponent<ModeButton>();



				if(modeButton.mode != skipMode){

					activeChildren.Add(child);

				}

			}

		}



		if(activeChildren.Count > 1){

			increment = 1f / (activeChildren.Count-1);

		}else{

			lastNormalized = 0.5f;

		}



		Vector2 initialVector = new Vector2(0f, -1f);



		normals = new Vector2[activeChildren.Count];





		for(int i=0;i<activeChildren.Count;++i){

			RectTransform child = activeChildren[i];

			child.gameObject.SetActive(false);



			float angle = Mathf.Lerp(startAngle, endAngle, lastNormalized);



			Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);



			normals[i] = (rotation * initialVector).normalized;



			lastNormalized += increment;

		}

	}



	/// <summary>
	/// Starts one ButtonAnimation per active child, waiting delay seconds of frame time between
	/// them; with delay 0.05 and three children they start near 0, 0.05 and 0.1 s. normals[i] must
	/// come from the same DirectionVectors call as activeChildren.
	/// </summary>
	public IEnumerator ButtonCascade(float delay, bool expand){

		for(int i = 0;i<activeChildren.Count;++i){

			RectTransform child = activeChildren[i];



			// Update reads Count on every pass of its loop, so an animation added here gets its
			// first step in the same frame.
			coroutines.Add(ButtonAnimation(child, distance, expand, normals[i]));



			float elapsed = 0f;

			while(elapsed < delay){

				elapsed += Time.deltaTime;

				yield return null;

			}

		}

	}



	/// <summary>
	/// Moves the button along normal between 0 and distance over duration seconds on a spring
	/// curve, outward when expanding and back when collapsing.
	/// </summary>
	private IEnumerator ButtonAnimation(RectTransform button, float distance, bool expand, Vector2 normal){

		float elapsed = 0f;



		button.gameObject.SetActive(true);



		float start = 0f;

		float end = distance;



		while(elapsed < duration){

			elapsed += Time.deltaTime;



			// Collapsing runs the fraction from 1 down to 0. On the last frame elapsed may pass
			// duration, which leaves the fraction slightly outside 0 to 1.
			float numerator = expand ? elapsed : duration - elapsed;



			float lerp = Tweening.spring(start, end, numerator / duration);



			Vector2 offset = normal * lerp;



			button.anchoredPosition = offset;



			yield return null;

		}



		// Only a collapse hides the button; after expanding it stays shown.
		if(!expand){

			button.gameObject.SetActive(false);

		}

	}



	/// <summary>
	/// Steps each queued enumerator once per frame. One whose MoveNext returns false is set to null
	/// and pruned after the loop, so indices stay stable while stepping.
	/// </summary>
	private void Update(){

		int finishCount = 0;

		for(int i=0;i<coroutines.Count;++i){

			if(coroutines[i] == null){

				finishCount++;

			}else if(!coroutines[i].MoveNext()){

				coroutines[i] = null;

				finishCount++;

			}

		}



		if(finishCount > 0){

			coroutines.RemoveAll(x => x == null);

		}

	}

}
