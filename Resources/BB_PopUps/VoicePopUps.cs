// The behaviour builder's sound pop-ups: the voice command's editor (BB_PopUps/VoiceEditor) and the
// sound recorder the load page's Record tab opens (BB_PopUps/RecordAudioEditor), with the controls
// their code reads. Their file panels, name dialogs and alerts stay usable while the pop-up locks
// Root (they ignore parent groups).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class VoicePopUps
{
	// Hold RecordVoice to record the word, PlayVoice plays it; VoiceFile opens the panel that saves it
	// as a .vc file (after a name) or loads one from the load page; VoiceDone closes the editor.
	[Prefab("BB_PopUps/VoiceEditor")]
	static GameObject VoiceEditor()
	{
		var editor = Prefab.Add<VoiceEditor>(null, "VoiceEditor", typeof(AudioSource), typeof(DestroyOBJ));
		var go = editor.gameObject;
		Prefab.Add<TimelineGraph>(go, "VoiceGraph").uiCamera = Prefab.Add<Camera>(go, "VoiceCamera");
		var record = Prefab.Button(go, "RecordVoice").gameObject;
		Prefab.Trigger(record, EventTriggerType.PointerDown, editor, "RecordStart");
		Prefab.Trigger(record, EventTriggerType.PointerUp, editor, "RecordEnd");
		Prefab.Button(go, "PlayVoice", editor, "Play");
		Prefab.Set(editor, "m_fileButton", Prefab.Button(go, "VoiceFile"));
		var panel = Ignoring(Prefab.Add(go, "VoiceFilePanel", typeof(CanvasGroup)));
		Prefab.Set(editor, "m_fileSlideOut", panel);
		Prefab.Set(editor, "m_saveButton", Prefab.Button(panel, "SaveVoice"));
		Prefab.Set(editor, "m_loadButton", Prefab.Button(panel, "LoadVoice"));
		Prefab.Set(editor, "m_closeFileButton", Prefab.Button(panel, "CloseVoiceFile"));
		panel.SetActive(false);
		Prefab.Set(editor, "m_fileDialog", NameDialog(go, "Command"));
		Prefab.Set(editor, "alertDialog", Prefab.Alert(go));
		Prefab.Set(editor, "m_androidDeviceText", Prefab.Text(go, "Device"));
		go.GetComponent<DestroyOBJ>().deleteButton = Prefab.Button(go, "VoiceDone");
		return go;
	}

	// A timeline of its own: hold RecordSound to record, PlaySound plays it, SoundFile saves it as a
	// .sound file (after a name) and shows the sounds on the load page; CloseRecorder closes it.
	[Prefab("BB_PopUps/RecordAudioEditor")]
	static GameObject RecordAudioEditor()
	{
		var recorder = Prefab.Add<AudioRecorder>(null, "RecordAudioEditor", typeof(ScriptControl), typeof(DestroyOBJ));
		var go = recorder.gameObject;
		var line = recorder.timeline = Prefab.Add<TimelineManager>(go, "SoundTimeline");
		line.SC = go.GetComponent<ScriptControl>();
		line.slider = Prefab.Add<Slider>(line.gameObject, "SoundSlider");
		line.scrubber = Prefab.Add<Image>(line.slider.gameObject, "SoundScrubber");
		line.goAudioSource = Prefab.Add<AudioSource>(line.gameObject, "SoundClip");
		line.timelineGraph = Prefab.Add<TimelineGraph>(line.gameObject, "SoundGraph");
		line.timelineGraph.uiCamera = Prefab.Add<Camera>(go, "SoundCamera");
		var play = line.playPause = Prefab.Add<PlayPauseButton>(line.gameObject, "PlaySoundPanel", typeof(CanvasGroup));
		play.button = Prefab.Button(play.gameObject, "PlaySound");
		play.playIcon = Prefab.Add<Image>(play.gameObject, "SoundPlayIcon");
		play.pauseIcon = Prefab.Add<Image>(play.gameObject, "SoundPauseIcon");
		play.pauseIcon.gameObject.SetActive(false);
		recorder.fileButton = Prefab.Button(go, "SoundFile");
		var record = line.recordAudio = Prefab.Button(line.gameObject, "RecordSound").gameObject.AddComponent<RecordAudioButton>();
		record.timeline = line;
		record.saveAnimButton = recorder.fileButton;
		record.playButton = play.button;
		recorder.fileDialog = NameDialog(go, "Sound");
		line.notificationDialog = Prefab.Alert(go);
		go.GetComponent<DestroyOBJ>().deleteButton = Prefab.Button(go, "CloseRecorder");
		return go;
	}

	// The name dialog: NAMEName takes the name, SaveNAME saves, CancelNAME cancels.
	static SetFileNameDialog NameDialog(GameObject parent, string name)
	{
		var dialog = Ignoring(Prefab.Add(parent, name + "NameDialog", typeof(CanvasGroup))).AddComponent<SetFileNameDialog>();
		dialog.input = Prefab.Add<InputField>(dialog.gameObject, name + "Name");
		dialog.save = Prefab.Button(dialog.gameObject, "Save" + name);
		dialog.cancel = Prefab.Button(dialog.gameObject, "Cancel" + name);
		dialog.gameObject.SetActive(false);
		return dialog;
	}

	static GameObject Ignoring(GameObject go)
	{
		go.GetComponent<CanvasGroup>().ignoreParentGroups = true;
		return go;
	}
}
