/*
 * Plays screensToShow in order. The fadeSprite tween runs forward as each screen appears and in
 * reverse when it finishes. After the last screen, it opens uiToLoad through the LiteUIManager on
 * the object named "UIManager" and destroys itself. Awake sets each screen's index and onFinished
 * and activates only the first, so screensToShow must hold at least one screen.
 */
using UnityEngine;
using System.Collections;
using GamePlugins;

public class SplashScreenUI : MonoBehaviour {
	[SerializeField] private SplashScreenComponent[] screensToShow;
	[SerializeField] private TweenAlpha fadeSprite;
	public bool clearSavedAccount = false;

	[SerializeField]
	private string uiToLoad = string.Empty;

	public float fadeTime = 0.5f;

	private void Awake(){
		// When set, the saved login credentials are deleted before any screen shows.
		if(clearSavedAccount){
			PlayerPrefs.DeleteKey("Username");
			PlayerPrefs.DeleteKey("Password");
		}
		InitIndicesAndOnFinishedOnScreens();
	}

	private void Start(){
		fadeSprite.duration = fadeTime;
		ShowScreen(screensToShow[0]); 
	}

	private void ShowScreen(SplashScreenComponent screenToShow){
		FadeOutBlack();
		screenToShow.ShowScreen();
	}

	public void FinishedShowingScreen(SplashScreenComponent screen){
		StartCoroutine(WaitForFadeAndShowNext(screen));
	}

	private IEnumerator WaitForFadeAndShowNext(SplashScreenComponent screen){
		FadeInBlack();
		// Polls every 0.1 seconds until the tween component is no longer enabled, then hides the
		// screen.
		while(fadeSprite.enabled){
			yield return new WaitForSeconds(0.1f);
		}
		screen.gameObject.SetActive(false);
		// With 3 screens, finishing index 0 or 1 shows the next one, and finishing index 2 hands
		// over to uiToLoad.
		if(screen.index < screensToShow.Length - 1){
			ShowScreen(screensToShow[screen.index+1]);
		}else{
			DestroyAndLoadNextDisplay();
		}
		yield break;
	}

	private void DestroyAndLoadNextDisplay(){
		GameObject.Find("UIManager").GetComponent<LiteUIManager>().OpenUIThroughDisplayQueue(uiToLoad);
		Destroy(gameObject);
	}

	private void FadeOutBlack(){
		fadeSprite.PlayForward();
		fadeSprite.ResetToBeginning();
		fadeSprite.enabled = true;
	}

	private void FadeInBlack(){
		fadeSprite.PlayReverse();
		fadeSprite.ResetToBeginning();
		fadeSprite.enabled = true;
	}

	private void InitIndicesAndOnFinishedOnScreens(){
		for(int i = 0; i < screensToShow.Length; i++){
			screensToShow[i].index = i;
			screensToShow[i].onFinished = FinishedShowingScreen;
			if(i == 0){
				screensToShow[i].gameObject.SetActive(true);
			}else{
				screensToShow[i].gameObject.SetActive(false);
			}
		}
		fadeSprite.gameObject.SetActive(true);
	}
}
