using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

public class TriggerVoice : BehaviorNode {

	public const string kBBVCName = "VoiceName";

	Button btn_voiceCommandEditor;
	public GameObject VoiceCommandEditor;

	public WordDetails details;

	override protected void InitializeNode()
	{
		base.InitializeNode();
		NodeType = BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger;

		VoiceCommandEditor = Resources.Load ("BB_PopUps/VoiceEditor", typeof(GameObject)) as GameObject;

		btn_voiceCommandEditor = GetComponent<Button>();
		btn_voiceCommandEditor.onClick.AddListener(OnClick);

		// Each node gets its own WordDetails, so each voice trigger keeps its own recording.
		details = new WordDetails();
	}
	

	public override void TriggerDropStart()
	{
		CreatePanel();
	}

	void OnClick()
	{
		if (buildBehavior.canCreateEditorPanel)
		{
			CreatePanel();
		}
	}

	void CreatePanel()
	{
		GameObject newVoiceEditor = Instantiate(VoiceCommandEditor);
		VoiceEditor voiceEditorScript = newVoiceEditor.GetComponent<VoiceEditor>();
		voiceEditorScript.SetTrigger(this);
		newVoiceEditor.transform.SetParent(GameObject.Find("Root").transform, false);
		buildBehavior.activeEditorPanel = newVoiceEditor;
	}

	public static GameObject Factory()
	{
		var prefab = Resources.Load("BB_Nodes/TriggerVoice", typeof(GameObject)) as GameObject;
		var obj = GameObject.Instantiate(prefab);

		return obj;
	}

	public static GameObject FactoryFromJson(JsonData aJsonData)
	{
		var retval = Factory();
		retval.GetComponent<TriggerVoice>().JsonImport( aJsonData );
		return retval;
	}

	public override void JsonExportWork(JsonData aJsonData)
	{
		base.JsonExportWork(aJsonData);
		// No wave means nothing was recorded or loaded, so an empty label is saved and JsonImport
		// will skip loading audio.
		if( details.Wave == null ){
			aJsonData[ kBBVCName ] = string.Empty;
			return;
		}
		else{
			aJsonData[ kBBVCName ] = details.Label;
			// Auto-named recordings, labelled VCommand plus a counter by VoiceEditor, are written
			// here; names chosen in the editor's save dialog were already written there.
			if( details.Label.Contains( "VCommand" ) )
			{
				// Random numbers on both sides make a repeat of an earlier file name unlikely,
				// since the counter restarts at 1 each run; for example, 42, VCommand3 and 917
				// give 42VCommand3917.
				string saveName = UnityEngine.Random.Range( 0, 10000 ) + details.Label + UnityEngine.Random.Range( 0, 10000 );
				print( saveName );
				aJsonData[ kBBVCName ] = saveName;
				FileHelper.instance.WriteVC( saveName, details.Wave );
				SwrveManager.Instance.SendEvent( "Saved Files|Save", new Dictionary<string, string>(){ {"Mode", "Voice Command" } });

			}


		}
	}
	
	public override void JsonImport(JsonData aJsonData)
	{
		base.JsonImport(aJsonData);
		details.Label = (string) aJsonData[ kBBVCName ];
		
		// An empty label means no audio was saved, which matches what JsonExportWork writes when
		// there is no wave.
		if(details.Label != string.Empty)
		{
			details.Wave = FileHelper.instance.ReadSavedVC( details.Label );
			// The clip is sized to the sample count of the wave just read.
			SetUpAudioOnLoad( details.Wave.Length );
			if( details.Label.Contains( "VCommand" ) )
			{
				// The label is renumbered to this session's counter, so the next save writes a new
				// file; the file read stays, as the saved behaviour still names it.
				details.Label = "VCommand" + VoiceEditor.COMMANDCOUNT;
				VoiceEditor.COMMANDCOUNT++;
			}
		}

	}

	public void SetUpAudioOnLoad( int size )
	{
		SpectrumMicrophone sm = GameObject.Find("SpectrumMicrophone").GetComponent<SpectrumMicrophone>();
		
		// The clip is mono, not streamed, and uses the microphone's sample rate.
		details.Audio = AudioClip.Create(string.Empty, size, 1, (int)sm.SampleRate, false, false);
		
		// Real and imaginary buffers are half the wave length; for example, 44100 samples give
		// 22050 each, the same sizing VoiceEditor uses.
		int spectrumDataSize = size / 2;
		details.SpectrumReal = new float[spectrumDataSize];
		details.SpectrumImag = new float[spectrumDataSize];
		sm.GetSpectrumData(details.Wave, details.SpectrumReal, details.SpectrumImag, FFTWindow.Rectangular);
		details.Audio.SetData(details.Wave, 0);
	}
}
