/*
 * Decides where the app goes on open: with both a saved username and a saved password in
 * PlayerPrefs, it logs in through NorroZoManager and routes on the result in CouldLogin; otherwise
 * it shows the account options. The login, registration and skip buttons each send an event
 * string, and the first two close this window and queue the matching screen.
 */
using UnityEngine;
using I2.Loc;
using GameplayControllers;
using SpinBrush;

public class NorroZoAccountUI : ADisplayWindow {
	private NorroZoManager smManager;
	[SerializeField] private GameObject accountOptions;
	[SerializeField] private GameObject loginAnim;
	private PendingAccountUI pendingUI;

	protected override void OpenParams(){
		// Found by name on each open, so an object called "NorroZoManager" must exist in the
		// scene.
		smManager = GameObject.Find("NorroZoManager").GetComponent<NorroZoManager>();

		if(!PlayerPrefs.HasKey("Username") || !PlayerPrefs.HasKey("Password")){
			ShowAccountSelection();
		}else{
			smManager.Login(PlayerPrefs.GetString("Username"), PlayerPrefs.GetString("Password"), CouldLogin);
		}
	}

	private void OnConnectionResults(bool connected){
		if(connected){
			if(PlayerPrefs.HasKey("Username") && PlayerPrefs.HasKey("Password")){
				smManager.Login(PlayerPrefs.GetString("Username"), PlayerPrefs.GetString("Password"), CouldLogin);
			}else{
				ShowAccountSelection();
			}
		}else if (PlayerPrefs.HasKey("Username") && PlayerPrefs.HasKey("Password")) {
			GoToMainMenu();
			if(IsPendingChildAccount())
			{
				uiMan.OpenUIImmediately("OfflineKidLoginUI");
			}

		}else{
			ShowAccountSelection();
		}
	}

	private static bool IsPendingChildAccount()
	{
		// The defaults make a device with neither "IsChild" nor "CanShare" saved count as a
		// pending child account.
		return PlayerPrefs.GetString("IsChild","True") == "True" && PlayerPrefs.GetString("CanShare","False") == "False";
	}
	private void ShowAccountSelection(){
		loginAnim.SetActive(false);
		accountOptions.SetActive(true);
	}

	private void CouldLogin(bool success, string message){
		if(success){
			// On success the message is split on '|': "Account Pending|7" opens the pending window
			// with "7" as its days text, and any other first field goes straight to the main menu.
			string[] messageInfo = message.Split('|');
			if(messageInfo[0] == "Account Pending"){
				pendingUI = (PendingAccountUI)uiMan.OpenUIImmediately("PendingAccountUI");
				pendingUI.UpdateDays(messageInfo[1]);
				pendingUI.onClose += GoToMainMenu;
			}else{
				GoToMainMenu();
			}
		}else if(PlayerPrefs.HasKey("Username") && PlayerPrefs.HasKey("Password")){
			GoToMainMenu();
		}else{
			PlayerPrefs.DeleteKey("Username");
			PlayerPrefs.DeleteKey("Password");
			ShowLogin();
		}
	}
		
	public void GoToRegistration(){
		Close();
		uiMan.OpenUIThroughDisplayQueue("NorroZoRegistrationUI");

		SwrveManager.Instance.SendEvent("Create|Create");
	}

	public void ShowLogin(){
		Close();
		uiMan.OpenUIThroughDisplayQueue("NorroZoLoginUI");

		SwrveManager.Instance.SendEvent("Login|Login");
	}

	public void SkipButtonPressed(){

		SwrveManager.Instance.SendEvent("Skip|Skip");

		GoToMainMenu();
	}

	public void GoToMainMenu(){
		if(pendingUI != null){
			// Unsubscribing keeps GoToMainMenu from staying attached to the pending window's
			// onClose after it has run.
			pendingUI.onClose -= GoToMainMenu;
		}
		((NorroZoUIManager)uiMan).CloseAllWindowsAndGoToMainMenu(0.25f);
	}

	public void ShowHelpShift(){
		if(sfxManager.instance != null){
			sfxManager.instance.Play("default");
		}
		((NorroZoUIManager)uiMan).GetHSContent().TroubleMyAccount();
	}
}
