/*
 * Tweener that scales the window up to twice its size and fades alpha to 0 over 0.5 seconds,
 * playing its sound and raising the panel depth while it runs.
 */
using UnityEngine;

public class WindTween_FadeOut : WindowTweener{
	private float duration = 0.5f;
	private Vector3 scaleSize = new Vector3(2.0f, 2.0f, 2.0f);

	protected override void CreateTweens (){
		InitScaleTween();
		InitAlphaTween();
	}

	private void InitScaleTween(){
		TweenScale myTween = CreateScaleTween();
		myTween.duration = duration;
		myTween.to = scaleSize;
	}

	private void InitAlphaTween(){
		TweenAlpha myTween = CreateAlphaTween();
		myTween.duration = duration;
		myTween.to = 0.0f;
	}

	public override void Play(){
		Debug.Log ("Play Fade Out: " + name);
		audioPlayer.Play ();
		TweenWindowOut();
	}

	private void TweenWindowOut(){
		// WindowTweener puts startingDepth back once all tweens finish.
		panel.depth = 99; //force to show above all
		for(int i = 0; i < tweeners.Count; i++){
			ResetAndPlayForward(tweeners[i]);
		}
	}
}
