/*
 * A splash screen that activates itself and, when useTimer is set, finishes after timeToShowScreen
 * seconds; FinishShowing can also be called directly.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenComponent : MonoBehaviour {
	public delegate void OnFinished(SplashScreenComponent screen);
	public OnFinished onFinished;
	[HideInInspector]
	public int index;
	public float timeToShowScreen = 2.0f;
	public bool useTimer = true;

	public void ShowScreen(){
		gameObject.SetActive(true);
		if(useTimer){
			StartCoroutine(ShowForTimeAndFinish());
		}
	}

	private IEnumerator ShowForTimeAndFinish(){
		yield return new WaitForSeconds(timeToShowScreen);
		FinishShowing();
	}

	public void FinishShowing(){
		Debug.Log("FinishedShowing");
		CallAndUnsubscribeFromOnFinished();
	}

	private void CallAndUnsubscribeFromOnFinished(){
		if(onFinished != null){
			onFinished(this);
			// Cleared after one call, so the timer and a direct FinishShowing cannot both report
			// the same screen.
			onFinished = null;
		}
	}
}
