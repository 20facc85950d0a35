using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OpenURL : MonoBehaviour {

	private PageManagerSingleton pageMgr;
	public Button button;

    private static Dictionary<string, int> ln;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A null URL does nothing; "settings" opens the settings page before the demo robot check, so
	/// it never creates one.
	/// </summary>
	public void OnClick(string URL) {
		
		pageMgr = PageManagerSingleton.Instance;
		if(URL != null) {
			
			if(URL == "settings") {
				pageMgr.OpenPage(PageManagerSingleton.PAGE.SETTINGS);
			}
			else {
				// if they didn't choose to scan, or open a web page without connecting to a robot, create a shortbot for them
				if(pageMgr.Connected == false && URL != "scan" && URL != "tutorialScan" && URL.StartsWith("http") == false && pageMgr.currentPelrolix == null) {
					// The demo robot is announced through the same connected event a real robot
					// uses, so later pages find a currentPelrolix.
					PelrolixConfig config = new PelrolixConfig(pageMgr.shortConfig.text);
					config.model = PelrolixConfig.MODEL.SHORT;
					config.name = "Demo G15";
					config.humanoid = true;
					BluetoothLE.instance.setRobotType(config.model);
					pageMgr.pelrolixConnectedEvent.FireEvent(true, config);
				}
				
				switch(URL)
				{
				// Returns rather than breaking, so the tutorial scan skips the
				// ControllerFunctions.Load call below.
				case "tutorialScan":
					TutorialManager.instance.preventNextScan = true;
					pageMgr.OpenPage(PageManagerSingleton.PAGE.SCAN);
					return;
				case "scan":
					TutorialManager.instance.preventNextScan = true;
					pageMgr.OpenPage(PageManagerSingleton.PAGE.SCAN);
					break;
				case "anim":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.ANIMATE);
					break;
				case "load":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.LOAD);
					break;
				case "slid":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.ANIMATE);
					AnimationBuilderPage.instance.ActivateMode(ModeSelector.MODE.SLIDERS);
					break;
				case "moca":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.MOCAP);
					break;
				case "bbld":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
					break;
				case "deci":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
					BehaviorBuilderPage.Instance.ActivateMode(ModeSelector.MODE.DECISIONS);
					break;
				case "trig":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
					BehaviorBuilderPage.Instance.ActivateMode(ModeSelector.MODE.TRIGGERS);
					break;
				case "outp":
					pageMgr.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
					BehaviorBuilderPage.Instance.ActivateMode(ModeSelector.MODE.OUTPUT);
					break;
				// Unknown keys open externally and return without calling Load.
				default:
					Application.OpenURL(URL);
					return;
				}
				// Only reached by the page keys that break out of the switch.
				ControllerFunctions.instance.Load(0, URL);
			}
		}
	}
}
