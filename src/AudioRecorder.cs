/*
 * Saves the timeline's audio to a file chosen through a file-name dialog. Start wires the button
 * to ShowFileDialog, which fills the dialog with the timeline's current name and an .anim
 * extension. On success, SaveFile writes the audio samples, marks the timeline saved, opens the
 * sounds page and sends an analytics event.
 */
using UnityEngine;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;

public class AudioRecorder : MonoBehaviour {

	public Button fileButton;
	public SetFileNameDialog fileDialog;
	public TimelineManager timeline;
	public FileManager fileManager;
	
	// Use this for initialization
	void Start () {
		fileButton.onClick.AddListener (ShowFileDialog);
	}

	public void ShowFileDialog (){
		// Any listener from an earlier open is removed before adding, so each save runs SaveFile
		// only once.
		fileDialog.dialogSuccess.RemoveListener (SaveFile);
		fileDialog.dialogSuccess.AddListener (SaveFile);
		fileDialog.Default = timeline.FileName;
		fileDialog.Extension = ".anim";
		fileDialog.Show (true);
	}
	protected void SaveFile(bool success, object result) {
		if (success){
			// The dialog's result object is cast to string, so it must carry the chosen file name.
			string fileName = (string) result;
				AnimationData data = timeline.GetAnimationData ();
			float[] audioData = timeline.GetAudioData ();
			FileHelper.instance.WriteSound (fileName,audioData);
			timeline.Saved (fileName);
			Debug.Log ("saved " + fileName);
			fileManager.SetPageToLoadSounds ();
			
			SwrveManager.Instance.SendEvent ("Saved Files|Save", new System.Collections.Generic.Dictionary<string, string>() {
				{"Mode","Audio"},
			});
		}
	}
}
