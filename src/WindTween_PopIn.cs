/*
 * Tweener that scales the window from scaleSize (0.8 by default) and fades alpha from 0 to 1 over
 * duration; both values can be edited in the Inspector.
 */
using UnityEngine;

public class WindTween_PopIn : WindowTweener{
	[SerializeField]
	private float duration = 0.5f;
	[SerializeField]
	private Vector3 scaleSize = new Vector3(0.8f,0.8f,0.8f);

	protected override void CreateTweens (){
		InitScaleTween();
		InitAlphaTween();
	}

	private void InitScaleTween(){
		TweenScale myTween = CreateScaleTween();
		myTween.duration = duration;
		myTween.from = scaleSize;
	}

	private void InitAlphaTween(){
		TweenAlpha myTween = CreateAlphaTween();
		myTween.duration = duration;
		myTween.from = 0.0f;
		myTween.to = 1.0f;
	}

	public override void Play(){
		Debug.Log ("Play Pop In: " + transform.parent.name);
		PopWindowIn();
	}

	private void PopWindowIn(){
		// Resetting to startingDepth first undoes a raised depth, such as the 99 set by
		// WindTween_FadeOut, if that tween is still running.
		panel.depth = startingDepth;
		for(int i = 0; i < tweeners.Count; i++){
			ResetAndPlayForward(tweeners[i]);
		}
	}
}
