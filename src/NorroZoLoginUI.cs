/*
 * Runs the login window. It checks that username and password are filled in. It then either asks
 * the manager found in Awake to log in, or, for a stored non-child user, goes straight to the
 * success path in LogInCallback. While a request is out, the back button is hidden, and Update
 * counts toward a five-second limit that only brings the back button back. Results lead to the
 * main menu, a pending-account window, a server or deleted-account window, or a localized error.
 * Every path to the main menu first restores the input view.
 */
using UnityEngine;
using System;

public class NorroZoLoginUI : ADisplayWindow
{
    /// <summary>
    /// Looked up by GameObject name in Awake, so a scene object named NorroZoManager carrying this
    /// component must exist before this window wakes.
    /// </summary>
    NorroZoManager smManager;
    [SerializeField] LoginCredentials loginInfo;
    [SerializeField] GameObject loggingInUI;
    [SerializeField] GameObject inputUI;
    [SerializeField] GameObject backBtn;

    PendingAccountUI pendingUI;

    /// <summary>
    /// Set by Login and cleared by LogInCallback, or by Update once elapsedTime reaches
    /// timeoutTime. The timeout only re-enables backBtn and does not touch the pending request.
    /// </summary>
    bool checkForTimeout = false;
    float elapsedTime = 0;
    float timeoutTime = 5f;

    void Awake()
    {
        smManager = GameObject.Find("NorroZoManager").GetComponent<NorroZoManager>();
    }

    #region UI Interaction
    /// <summary>
    /// Returns to the account selection window
    /// </summary>
    public void ReturnToAccountSelect() {
        Close();
        
        if (sfxManager.instance != null) { sfxManager.instance.Play("cancel"); }
        uiMan.OpenUIThroughDisplayQueue("NorroZoAccountUI");
    }

    /// <summary>
    /// Submits button pressed on LoginUI
    /// </summary>
    public void AttemptLogin() {
        string[] loginCredentials = loginInfo.GetLoginInfo();
        if (loginCredentials[0] == string.Empty) {
            string errorMsg = "SMAccount/SMREGISTRATION_ERROR_BLANKUSERNAME";
            uiMan.ShowError(I2.Loc.LocalizationManager.GetTermTranslation(errorMsg));
            return;
        }
        if (loginCredentials[1] == string.Empty) {
            string errorMsg = "SMAccount/SMREGISTRATION_ERROR_BLANKPASSWORD";
            uiMan.ShowError(I2.Loc.LocalizationManager.GetTermTranslation(errorMsg));
            return;
        }
        
        // A missing IsChild key counts as a child. Only a stored value other than "True" together
        // with a stored Username skips the server call. That path goes straight to the success
        // callback with an empty message, which leads to the main menu.
        if (PlayerPrefs.GetString("IsChild", "True") == "True") {
            Login();
        }
        else {
            if (PlayerPrefs.HasKey("Username")) {
                LogInCallback(true, string.Empty);
            }
            else {
                Login();
            }
        }
    }
    #endregion

    #region LogInMethods
    /// <summary>
    /// uiMan method. Called when panel is opened
    /// </summary>
    protected override void OpenParams() {
        ShowLoginInput();

        loginInfo.SetFocusToUsername();
    }
    void ShowLoginInput() {
        backBtn.SetActive(true);
        loggingInUI.SetActive(false);
        inputUI.SetActive(true);
    }

    void Update() {
        if (checkForTimeout) {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= timeoutTime) {
                checkForTimeout = false;
                backBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Activates SMManager to login user in and calls LogInCallback
    /// </summary>
    void Login() {
        backBtn.SetActive(false);
        elapsedTime = 0;
        checkForTimeout = true;

        string[] loginCredentials = loginInfo.GetLoginInfo();
        // LogInCallback is handed to the manager as the completion callback. The credentials are
        // read again here rather than passed in from AttemptLogin.
        smManager.Login(loginCredentials[0], loginCredentials[1], LogInCallback);
        loggingInUI.SetActive(true);
        inputUI.SetActive(false);
    }
    /// <summary>
    /// SMManager activates this after the log in process.
    /// </summary>
    /// <param name="success"></param>
    void LogInCallback(bool success, string message) {
        checkForTimeout = false;
        
        Debug.Log(success);
        if (success){
            Debug.Log("Login Message: " + message);
            if (message != string.Empty) {
                // A pending message is split on '|', so "Account Pending|3" gives pendingInfo[0] =
                // "Account Pending" and pendingInfo[1] = "3" for the day count.
                string[] pendingInfo = message.Split('|');

                if (pendingInfo[0] == "Account Pending") {
                    pendingUI = (PendingAccountUI)uiMan.OpenUIImmediately("PendingAccountUI");
                    pendingUI.UpdateDays(pendingInfo[1]);
                    // The main menu is reached only when the pending window closes.
                    // CloseAndGoToMainMenu removes this handler again.
                    pendingUI.onClose += CloseAndGoToMainMenu;
                }
            }
            else {
                Debug.Log("Activated account. Going to main menu");
                CloseAndGoToMainMenu();
            }
        }
        else {
            ShowLoginInput();
            // An empty failure message is treated as the server being unreachable.
            if (message == string.Empty) {
                uiMan.OpenUIImmediately("CantReachSMServersUI");
            }
            else if (message == "Deleted Account") {
                uiMan.OpenUIImmediately("DeletedAccountUI");
            }
            else {
                uiMan.ShowError(GetLocalizedErrorMessage(message));
            }
        }
    }

    string GetLocalizedErrorMessage(string message) {
        // Only server text containing "Invalid userName" has a translation. Anything else is
        // logged and shown as it came.
        if (message.Contains("Invalid userName")) {
            return I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMSERVER_INVALID_USERNAMEPASSWORD");
        }

        Debug.Log(string.Format("No case for message: {0}", message));
        return message;
    }

    /// <summary>
    /// Called when we've successfully logged in
    /// </summary>
    void CloseAndGoToMainMenu() {
        if (sfxManager.instance != null) { sfxManager.instance.Play("default"); }

        if (pendingUI != null) {
            // Removing the handler keeps it from stacking up if the same pending window is opened
            // and subscribed to again.
            pendingUI.onClose -= CloseAndGoToMainMenu;
        }
        ShowLoginInput();
        ((NorroZoUIManager)uiMan).CloseAllWindowsAndGoToMainMenu(0.25f);
    }
    /// <summary>
    /// Open Helpshift widget
    /// </summary>
    public void ShowHelpShift() {
        if(sfxManager.instance != null) { sfxManager.instance.Play("default"); }
        ((NorroZoUIManager)uiMan).GetHSContent().TroubleLoggingIn();
    }

    public void ForgotPassword()
    {
        if (sfxManager.instance != null) { sfxManager.instance.Play("default"); }
        uiMan.OpenUIImmediately("ForgotPasswordUI");
    }
    #endregion
}
