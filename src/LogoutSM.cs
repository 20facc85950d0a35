/*
 * Logs the user out: closes the help page, logs out through NorroZoManager, opens the account UI
 * immediately and sends an analytics event. If the inspector fields are empty, Awake finds the
 * managers by GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoutSM : MonoBehaviour {
    [SerializeField]
    NorroZoUIManager smUIManager;
    [SerializeField]
    NorroZoManager smManager;

    private void Awake() {
        if(smUIManager == null) {
            smUIManager = GameObject.Find("UIManager").GetComponent<NorroZoUIManager>();
        }
        if(smManager == null) {
            smManager = GameObject.Find("NorroZoManager").GetComponent<NorroZoManager>();
        }
    }

    public void Logout() {
        PageManagerSingleton.Instance.ClosePage(PageManagerSingleton.PAGE.HELP);
        smManager.Logout();
        smUIManager.OpenUIImmediately("NorroZoAccountUI");
        SwrveManager.Instance.SendEvent("Logout|Logout");
    }
}
