/*
 * On enable, shows "Version" with the full version, followed by the short version in parentheses.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionNumber : MonoBehaviour {

	public Text version;
	
	void OnEnable () {
		version.text = "Version " + CurrentBundleVersion.version + " (" + CurrentBundleVersion.shortVersion + ")";
	}
}
