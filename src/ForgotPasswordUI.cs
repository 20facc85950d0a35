/*
 * Password-reset window: OpenParams resets it to the input view, SendUsername passes the typed
 * name to the NorroZoManager found in Awake, and PasswordResults either switches to the results
 * view or shows the not-found notice.
 */
using UnityEngine;

public class ForgotPasswordUI : ADisplayWindow {
	[SerializeField] private GameObject inputWindow;
	[SerializeField] private GameObject resultsWindow;
	[SerializeField] private UIInput username;
	[SerializeField] private GameObject userNotFound;
	[SerializeField] private GameObject sendUsernameButton;

	/// <summary>
	/// Found by GameObject name in Awake, so an object called "NorroZoManager" must be in the scene
	/// when this window wakes.
	/// </summary>
	private NorroZoManager smManager;

	private void Awake () {
		smManager = GameObject.Find("NorroZoManager").GetComponent<NorroZoManager>();
	}

	protected override void OpenParams(){
		base.OpenParams();
		ShowInput();
	}

	private void ShowInput(){
		sendUsernameButton.SetActive(true);
		inputWindow.SetActive(true);
		resultsWindow.SetActive(false);
		userNotFound.SetActive(false);
	}

	private void ShowResults(){
		inputWindow.SetActive(false);
		resultsWindow.SetActive(true);
		userNotFound.SetActive(false);
	}

	public void SendUsername(){
		userNotFound.SetActive(false);
		// The send button stays hidden until PasswordResults runs, so it cannot be pressed again
		// while a request is pending.
		sendUsernameButton.SetActive(false);
		smManager.RequestPasswordReset(username.value, PasswordResults);
	}

	private void PasswordResults(bool foundUser, string error){
		Debug.Log("Found user: " + foundUser);
		if(foundUser){ //recieved valid username
			ShowResults();
		}else{
			userNotFound.SetActive(true);
		}
		// Re-shown on both outcomes so another name can be sent.
		sendUsernameButton.SetActive(true);
	}


}
