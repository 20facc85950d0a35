/*
 * Plays a window's open or close WindowTweener. For the close play and both reversed plays, it
 * raises windowFinishedTweening once that tweener stops. PlayOpenTween starts no wait, so it does
 * not raise the event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowAnimator : MonoBehaviour {
	public delegate void WindowAnimatorFinishEventDelegate();
	public event WindowAnimatorFinishEventDelegate windowFinishedTweening;
	[SerializeField]
	private WindowTweener closeTweener;
	[SerializeField]
	private WindowTweener openTweener;
	/// <summary>
	/// The tweener that the wait coroutine polls; a later play replaces it, so an earlier coroutine
	/// then follows the new one.
	/// </summary>
	private WindowTweener currentTweener;

	public void PlayOpenTween(){
		if(openTweener != null){
			currentTweener = openTweener;
			openTweener.Play();
		}else{
			Debug.LogWarning(name + " does not have a open tween");
		}
	}

	public void PlayCloseTween(){
		if(closeTweener != null){
			currentTweener = closeTweener;
			closeTweener.Play();
			StartCoroutine(WaitForTweenAndCallDelegate());
		}else{
			Debug.LogWarning(name + " does not have a close tween");
		}
	}

	public void PlayReversedClose(){
		if(closeTweener != null){
			currentTweener = closeTweener;
			closeTweener.PlayReverse();
			StartCoroutine(WaitForTweenAndCallDelegate());
		}else{
			Debug.LogWarning(name + " does not have a close tween");
		}
	}

	public void PlayReversedOpen(){
		if(openTweener != null){
			currentTweener = openTweener;
			openTweener.PlayReverse();
			StartCoroutine(WaitForTweenAndCallDelegate());
		}else{
			Debug.LogWarning(name + " does not have a open tween");
		}
	}

	private IEnumerator WaitForTweenAndCallDelegate(){
		// With the shown tweeners, IsTweening is already true here, because Play sets it
		// synchronously through ResetAndPlay; it is then checked every 0.1 seconds.
		while(currentTweener.IsTweening()){
			yield return new WaitForSeconds(0.1f);
		}
		if(windowFinishedTweening != null){
			windowFinishedTweening();
			// Every subscriber is removed after the event fires, so each subscription is notified
			// once.
			ClearEvents();
		}
	}

	private void ClearEvents(){
		foreach(System.Delegate action in windowFinishedTweening.GetInvocationList()){
			windowFinishedTweening -= (WindowAnimatorFinishEventDelegate)action;
		}
	}
}
