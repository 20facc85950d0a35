using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Editor panel for recording, playing, graphing, saving and loading a voice command.
/// </summary>
public class VoiceEditor : NodeEditor {
	private TriggerVoice m_tv;
	private bool m_recording;
	private WordDetection m_wd;
	private SpectrumMicrophone m_sm;
	private int m_startPosition;
	/// <summary>
	/// Passed to the timeline along with the 44100 rate when drawing sound.
	/// </summary>
	private static int SAMPLE_RATE = 1000;

	[SerializeField]
	private TimelineGraph timeline;

	[SerializeField]
	Button m_recordButton;

	[SerializeField]
	Button m_fileButton;

	[SerializeField]
	GameObject m_fileSlideOut;

	[SerializeField]
	Button m_saveButton;

	[SerializeField]
	Button m_loadButton;

	[SerializeField]
	Button m_closeFileButton;

	[SerializeField]
	SetFileNameDialog m_fileDialog;

	[SerializeField]
	AlertDialog alertDialog;

	[SerializeField]
	CanvasGroup parentCanvas;

	[SerializeField]
	ModalDialog micNotEnabledPopup;

	GameObject m_vectorGraph;
	Vector3 m_savedLocation;

	[SerializeField]
	Text m_androidDeviceText;

	/// <summary>
	/// Shared across all editors; numbers the automatic "VCommand" labels and only ever counts up.
	/// </summary>
	public static int COMMANDCOUNT = 1;

	void Awake()
	{
		m_wd = GameObject.Find( "WordDetection" ).GetComponent<WordDetection>();
		m_sm = GameObject.Find( "SpectrumMicrophone" ).GetComponent<SpectrumMicrophone>();
		timeline = gameObject.GetComponentInChildren<TimelineGraph>();

		m_fileButton.onClick.AddListener( OpenSaveUI );
		m_saveButton.onClick.AddListener( ClickSave );
		m_loadButton.onClick.AddListener( ClickLoad );
		m_closeFileButton.onClick.AddListener( CloseSaveUI );

		//they should have a wave file
		m_saveButton.interactable = false;

		parentCanvas = GameObject.Find("Root").GetComponent<CanvasGroup>();

		m_androidDeviceText.text = "Device: " + SystemInfo.deviceModel;
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Takes this node's word off the detection list when the panel goes away, balancing
	/// SetTrigger.
	/// </summary>
	void OnDisable()
	{
		if( m_wd != null && m_tv != null ) {
			m_wd.Words.Remove( m_tv.details );
		}
	}

	/// <summary>
	/// The node's details object is added to the detection list by reference, so later edits to it
	/// are seen there.
	/// </summary>
	public void SetTrigger(TriggerVoice triggeringVoiceNode)
	{
		m_tv = triggeringVoiceNode;
		
		// Add this word to the detection system
		m_wd.Words.Add( m_tv.details );
	}

	private bool m_firstUpdate = true;

	/// <summary>
	/// Draws the current clip and, if one exists, allows it to be saved.
	/// </summary>
	public void GraphAudio()
	{
		if( m_tv.details.Audio != null )
		{
			float[] data = new float[ m_tv.details.Audio.samples ];
			m_tv.details.Audio.GetData( data, 0 );

			timeline.DrawSound( data, 44100, SAMPLE_RATE );

			//allow them to save sounds
			m_saveButton.interactable = true;
		}
	}

	public void RecordStart()
	{
		m_recording = true;
		Record();
	}

	/// <summary>
	/// Recording is only stopped when the microphone is enabled; otherwise the editor stays in
	/// recording mode.
	/// </summary>
	public void RecordEnd()
	{
		if (MicCheck._IsMicEnabled() == false) {
			return;
		} else {
			m_recording = false;
			Record ();
		}
	}

	public void Record()
	{
		if( m_recording ) {
			m_sm.StartManualRecording();
		}
		else {
			SetupWordProfile( true );
			m_sm.StopManualRecording();

			//allow them to save sounds
			m_saveButton.interactable = true;
		}
	}

	public void Play()
	{
		

		// Playback is blocked while recording.
		if( m_recording ) {
			return;
		}
		if( sfxManager.instance != null ) { sfxManager.instance.defaultButton.Play(); }

		if( m_tv != null && m_tv.details != null && m_tv.details.Audio != null ) {
			UnityEngine.AudioSource tempSource = GetComponent<AudioSource>();
			tempSource.Stop();
			
			tempSource.clip = m_tv.details.Audio;
			tempSource.Play();
		}
	}

	public void OpenSaveUI(){
		parentCanvas.interactable = false;
		if( sfxManager.instance != null ) { sfxManager.instance.defaultButton.Play(); }
		m_fileSlideOut.SetActive( true );
	}

	public void CloseSaveUI(){
		
		parentCanvas.interactable = true;
		m_fileSlideOut.SetActive( false );
		if( sfxManager.instance != null ) { sfxManager.instance.defaultCancel.Play(); }
	}

	public void ClickSave(){
		
		m_fileDialog.gameObject.SetActive( true );
		m_fileDialog.dialogSuccess.AddListener( SaveFile );
		m_fileDialog.alertDialog = alertDialog;
		if( sfxManager.instance != null ) { sfxManager.instance.defaultButton.Play(); }
	}

	/// <summary>
	/// The panel is moved 4000 units up instead of being disabled so it stays active and can take
	/// the CloseLoad callback.
	/// </summary>
	public void ClickLoad(){
		PageManagerSingleton.Instance.OpenPageWithoutClosing( PageManagerSingleton.PAGE.LOAD_COMMANDS );

		m_savedLocation = GetComponent<RectTransform>().position;
		GetComponent<RectTransform>().position += new Vector3( 0, 4000, 0);

		blockingPanel.SetActive(false);
		m_vectorGraph = GameObject.Find( "VectorCanvas" );
		if( m_vectorGraph != null )
		{
			m_vectorGraph.SetActive( false );
		}

		if( sfxManager.instance != null ) { sfxManager.instance.defaultButton.Play(); }
		parentCanvas.interactable = true;
	}
	
	/// <summary>
	/// An empty path means the load was cancelled; the panel is still put back either way.
	/// </summary>
	public void CloseLoad( string fileName, string filePath ){
		if( filePath != string.Empty ) {
			m_tv.details.Label = fileName;
			float[] audioWave = FileHelper.instance.ReadSavedVC( filePath );
			m_tv.details.Wave = audioWave;
			m_tv.SetUpAudioOnLoad( m_tv.details.Wave.Length );
			// Makes the next Update redraw the graph for the loaded sound.
			m_firstUpdate = true;
			CloseSaveUI(); //slide the save ui closed
		}

		GetComponent<RectTransform>().position = m_savedLocation;
		blockingPanel.SetActive(true);
		if( m_vectorGraph != null )
		{
			m_vectorGraph.SetActive( true );
			m_vectorGraph = null;
		}
	}

	/// <summary>
	/// The listener is removed every time so reopening the dialog does not stack SaveFile calls.
	/// </summary>
	protected void SaveFile( bool success, object result ) {
		if( success ) {
			//stuff for saving files here
			string fileName = (string)result;
			m_tv.details.Label = fileName;
			float[] waveData = m_tv.details.Wave;

			FileHelper.instance.WriteVC( fileName, waveData );
			m_saveButton.interactable = false;
			

		}
		m_fileDialog.gameObject.SetActive( false );
		m_fileDialog.dialogSuccess.RemoveListener( SaveFile );
		
		CloseSaveUI();
	}
	
	/// <summary>
	/// Always works on word index 0 of the detection list.
	/// </summary>
	protected virtual void SetupWordProfile( bool playAudio ) {
		SetupWordProfile( playAudio, false, 0 );
	}
	
	// {{ Word Setup
	/**
	 * SetupWordProfile
	 * 
	 * Takes the data that was stored on the WordDetection module and converts
	 * it to a WordDetails framework item. Updates the property with the new
	 * framework data.
	 */
	protected virtual void SetupWordProfile( bool playAudio, bool isNoise, int wordIndex ) {
		// Return early if a data source wasn't found
		if( (null == m_wd) || (null == m_sm) ) {
			return;
		}
		
		// Return early if the word index is an invalid index
		if( (wordIndex < 0) || (wordIndex >= m_wd.Words.Count) ) {
			return;
		}
		
		// Grab the word details item
		WordDetails details = m_wd.Words[wordIndex];
		
		// Grab the data and value for analysis
		float[] waveData = m_sm.GetLastData();

		timeline.DrawSound(waveData, 44100, SAMPLE_RATE);
		
		// Setup the word data
		if( null != waveData ) {
			int dataLength = waveData.Length;

			// Grab audio clip or reuse a prior one
			if( (null == details.Wave) || (details.Wave.Length != dataLength) ) {
				details.Wave = new float[dataLength];
				
				// Discard the old audio clip for this WordData object
				if( null != details.Audio ) {
					UnityEngine.Object.DestroyImmediate( details.Audio, true );
					details.Audio = null;
				}				
			}
			
			// Grab the audio length
			int endPosition = m_sm.GetPosition();
			int recordLength = 0;
			if( m_startPosition < endPosition ) {
				recordLength = endPosition - m_startPosition;
			}
			else {
				recordLength = (dataLength - m_startPosition) + endPosition;
			}

			// Clear out the audio samples before attempting to populate
			for( int i = 0; i < dataLength; ++i ) {
				details.Wave[i] = 0.0f;
			}

			// Copy the last recorded samples to the word database item
			int j = 0;
			for( int i = m_startPosition; j < recordLength; ++j ) {
				details.Wave[j] = waveData[i];
				i = (i + 1) % dataLength;
			}

			// clear old data
			for( int i = 0; i < dataLength; ++i ) {
				waveData[i] = 0.0f;
			}
			
			SetupWordProfile( details, isNoise );

			// Create an audio clip to go along with it
			if( null == details.Audio ) {
				details.Audio = AudioClip.Create( string.Empty, dataLength, 1, (int)m_sm.SampleRate, false, false );
			}
			
			details.Audio.SetData( details.Wave, 0 );

			// Turn off loop and mute
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().mute = false;

			// Only unnamed or loaded sounds get a new automatic label; auto-named ones keep theirs
			// when re-recorded.
			if( !details.Label.Contains( "VCommand" ) ) {
				details.Label = "VCommand" + COMMANDCOUNT;
				COMMANDCOUNT++;
			}

		}
	}
	
	/**
	 * SetupWordProfile
	 * 
	 * Takes the data that was stored on the WordDetection module and converts
	 * it to a WordDetails framework item. Updates the property with the new
	 * framework data.
	 */
	protected virtual void SetupWordProfile( WordDetails details, bool isNoise ) {
		// Return early if a data source wasn't found
		if( (null == m_wd) || (null == m_sm) ) {
			return;
		}
		
		// Setup spectrum data
		int dataLength = details.Wave.Length;
		// Spectrum arrays hold half as many values as the wave, e.g. 44100 samples give 22050.
		int spectrumDataLength = dataLength / 2;
		if( (null == details.SpectrumReal) || (details.SpectrumReal.Length != spectrumDataLength) ) {
			details.SpectrumReal = new float[spectrumDataLength];
		}
		if( (null == details.SpectrumImag) || (details.SpectrumImag.Length != spectrumDataLength) ) {
			details.SpectrumImag = new float[spectrumDataLength];
		}
		
		if( (null != details.Wave) && (details.Wave.Length > 0) ) {
			m_sm.GetSpectrumData( details.Wave, details.SpectrumReal, details.SpectrumImag, FFTWindow.Rectangular );
		}
	}
	// }}

	void Update()
	{
		if( m_firstUpdate ) {
			m_firstUpdate = false;
			GraphAudio();
		}
	}
}				// class VoiceEditor
