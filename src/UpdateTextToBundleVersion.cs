/*
 * Writes CurrentBundleVersion.shortVersion into the text every time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTextToBundleVersion : MonoBehaviour {
    [SerializeField]
    Text textToChange;
    
    void OnEnable ()
    {
        textToChange.text = CurrentBundleVersion.shortVersion;    
    }
}
