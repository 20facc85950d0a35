/*
 * Adds Play, Stop and Next Frame buttons below the default SimpleSequencer Inspector, in Play mode
 * only. Both branches of the playing check draw the same three buttons; they differ only in
 * whether Play logs before or after it runs. Next Frame calls NextFrame, which replays
 * Sequence[currentFrame] rather than advancing.
 */
using UnityEngine;
using UnityEditor;

[CustomEditor(typeof(SimpleSequencer))]
public class SimpleSequencerInspector : Editor {

	public override void OnInspectorGUI()
	{

		DrawDefaultInspector();
		SimpleSequencer script = (SimpleSequencer)target;

		if(Application.isPlaying)
		{
			EditorGUILayout.BeginVertical();
			if(script.playing)
			{
				if(GUILayout.Button("Play"))
				{
					Debug.Log("PLAY");
					script.Play();
				}
				if(GUILayout.Button("Stop"))
				{
					Debug.Log("STOP");
					script.Stop();
				}
				if(GUILayout.Button("Next Frame"))
				{
					Debug.Log("NEXT FRAME");
					script.NextFrame();
				}
				
			}
			else
			{
				if(GUILayout.Button("Play"))
				{
					script.Play();
					Debug.Log("PLAY");
				}
				if(GUILayout.Button("Stop"))
				{
					Debug.Log("STOP");
					script.Stop();
				}
				if(GUILayout.Button("Next Frame"))
				{
					Debug.Log("NEXT FRAME");
					script.NextFrame();
				}
			}
			EditorGUILayout.EndVertical();
		}


	}

}
