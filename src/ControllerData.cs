/*
 * Keeps one ControllerData alive across scene loads. It saves and restores the help and seen flags
 * of nine screens held by ControllerFunctions, as JSON in helper.hlp under the persistent data
 * path. Save and Load use the same keys, so each flag pair returns to the screen it came from.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

[System.Serializable]
public class ControllerData : MonoBehaviour 
{
	public static ControllerData control;

	void Awake()
	{
		// The first instance survives scene loads and becomes control; any later copy destroys its
		// own object.
		if(control == null)
		{
			DontDestroyOnLoad(gameObject);
			control = this;
		}
		else if(control != this)
		{
			Destroy(gameObject);
		}
	}
	
	public void Save(ControllerFunctions src)
	{
		ScreenHelpers sh = new ScreenHelpers();

		//retrieve the states
		src.GetHelpState("scan",out sh.ScanHelp, out sh.ScanSaw);
		src.GetHelpState("anim",out sh.AnimHelp, out sh.AnimSaw);
		src.GetHelpState("load",out sh.LoadHelp, out sh.LoadSaw);
		src.GetHelpState("slid",out sh.SlidHelp, out sh.SlidSaw);
		src.GetHelpState("moca",out sh.MocaHelp, out sh.MocaSaw);
		src.GetHelpState("bbld",out sh.BbldHelp, out sh.BbldSaw);
		src.GetHelpState("deci",out sh.DecisionsMenuHelp, out sh.DecisionsMenuSaw);
		src.GetHelpState("trig",out sh.TimeTriggersMenuHelp, out sh.TimeTriggersMenuSaw);
		src.GetHelpState("outp",out sh.OutputMenuHelp, out sh.OutputMenuSaw);

		// WriteAllText replaces any earlier file, so only the latest state is kept.
		File.WriteAllText(Application.persistentDataPath + "/helper.hlp", JsonUtility.ToJson(sh));
	}

	public void Load(ControllerFunctions src)
	{
		// With no saved file, the current help state stays as it is.
		if(File.Exists(Application.persistentDataPath + "/helper.hlp"))
		{
			string json = File.ReadAllText(Application.persistentDataPath + "/helper.hlp");
			ScreenHelpers sh;
			// Unreadable JSON or a null result also returns early and leaves every screen's flags
			// unchanged.
			try
			{
				sh = JsonUtility.FromJson<ScreenHelpers>(json);
			}
			catch(System.ArgumentException)
			{
				return;
			}

			if(sh == null)
			{
				return;
			}

			src.SetHelpState("scan", sh.ScanHelp, sh.ScanSaw);
			src.SetHelpState("anim", sh.AnimHelp, sh.AnimSaw);
			src.SetHelpState("load", sh.LoadHelp, sh.LoadSaw);
			src.SetHelpState("slid", sh.SlidHelp, sh.SlidSaw);
			src.SetHelpState("moca", sh.MocaHelp, sh.MocaSaw);
			src.SetHelpState("bbld", sh.BbldHelp, sh.BbldSaw);
			src.SetHelpState("deci", sh.DecisionsMenuHelp, sh.DecisionsMenuSaw);
			src.SetHelpState("trig", sh.TimeTriggersMenuHelp, sh.TimeTriggersMenuSaw);
			src.SetHelpState("outp", sh.OutputMenuHelp, sh.OutputMenuSaw);
		}
	}
}
