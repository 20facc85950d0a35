/*
 * Plays named UI sounds through a static instance set in Awake; an unknown name plays nothing.
 */
using UnityEngine;

public class sfxManager : MonoBehaviour
{
	public static sfxManager instance;
	
	public AudioSource defaultButton;
	public AudioSource defaultCancel;
	public AudioSource defaultError;
	public AudioSource defaultSuccess;
	public AudioSource[] soundList;
		
	void Awake()
	{
		instance = this;
	}
	
	public void Play(string name)
	{
		// Names must match exactly; both menu-click names play the fifteenth soundList entry, so
		// the array needs at least fifteen sources.
		if(name == "default"){
			defaultButton.Play();
		}else if(name == "cancel"){
			defaultCancel.Play();
		}else if(name == "success"){
			defaultSuccess.Play();
		}else if(name == "menu-click-1"){
			soundList[14].Play();
		}else if(name == "menu-click-2"){
			soundList[14].Play();
		}else if(name == "error"){
			defaultError.Play();
		}
	}

}
