/*
 * Base for window tweens: subclasses add NGUI TweenAlpha and TweenScale components in CreateTweens
 * and start them through ResetAndPlayForward or PlayReverse. Each started tween is tracked in
 * playingTweens and removed when it reports onFinished. When none remain, isTweening turns false
 * and the parent panel's depth returns to startingDepth.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class WindowTweener : MonoBehaviour {
	[SerializeField]
	protected GameObject target;
	[SerializeField]
	protected AudioSource audioPlayer;
	protected List<UITweener> tweeners = new List<UITweener>();
	private string audioClipName = "swoosh01";
	private bool isTweening;
	protected ArrayList playingTweens = new ArrayList();
	protected UIPanel panel;
	protected int startingDepth;

	public bool IsTweening(){
		return isTweening;
	}
		
	protected abstract void CreateTweens();
	public abstract void Play();

	protected void Awake(){
		// CreateTweens runs before panel is found, so subclass setup must not use panel.
		CreateTweens();
		// A UIPanel must exist on this object or a parent, since its depth is read next.
		panel = NGUITools.FindInParents<UIPanel>(gameObject);
		startingDepth = panel.depth;
		if(target == null){
			target = gameObject;
		}
		InitAudioSettings();
	}

	private void InitAudioSettings(){
		if(audioPlayer == null){
			audioPlayer = GetComponent<AudioSource>();
			if(audioPlayer == null){
				audioPlayer = gameObject.AddComponent<AudioSource>();
			}
		}
		audioPlayer.clip = Resources.Load("SFX/" + audioClipName) as AudioClip;
	}

	public void PlayReverse(){
		for(int i = 0; i < tweeners.Count; i++){
			ResetAndPlayReverse(tweeners[i]);
		}
	}

	protected TweenAlpha CreateAlphaTween(){
		TweenAlpha myTween = gameObject.AddComponent<TweenAlpha>();
		// Created disabled so it does not play until ResetAndPlay enables it.
		myTween.enabled = false;
		EventDelegate.Add(myTween.onFinished, FinishedTween);
		tweeners.Add(myTween);
		return myTween;
	}

	protected TweenScale CreateScaleTween(){
		TweenScale myTween = gameObject.AddComponent<TweenScale>();
		myTween.enabled = false;
		EventDelegate.Add(myTween.onFinished, FinishedTween);
		tweeners.Add(myTween);
		return myTween;
	}

	private void FinishedTween(){
		// UITweener.current is the tween raising onFinished, so the entry removed is the one that
		// just ended.
		playingTweens.Remove(UITweener.current);
		CheckIfRemainingTweens();
	}

	private void CheckIfRemainingTweens(){
		if(playingTweens.Count > 0){
			return;
		}
		FinishedTweening();
	}

	private void FinishedTweening(){
		isTweening = false;
		panel.depth = startingDepth; //set back to initial depth so its behind current windows
	}

	protected void ResetAndPlayForward(UITweener tweener){
		tweener.PlayForward();
		ResetAndPlay(tweener);
	}

	protected void ResetAndPlayReverse(UITweener tweener){
		tweener.PlayReverse();
		ResetAndPlay(tweener);
	}

	private void ResetAndPlay(UITweener tweener){
		tweener.enabled = true;
		tweener.ResetToBeginning();
		// Restarting a tween that is still running keeps a single entry, so one onFinished removes
		// it.
		if(!playingTweens.Contains(tweener)){
			playingTweens.Add(tweener);
		}
		isTweening = true;
	}

	private void OnDestroy(){
		for(int i = 0; i < tweeners.Count; i++){
			Destroy(tweeners[i]);
		}
	}
}
