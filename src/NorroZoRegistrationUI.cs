/*
 * Runs account creation in steps shown by stepDisplay. First come login name, passwords and birth
 * date; then an email and terms section whose fields change with the user's age; then a
 * confirmation page that logs straight in. The manager's validator methods report a problem by
 * throwing an exception whose message is shown to the user. Button presses also send analytics
 * events through SwrveManager with an age bracket and the first empty field or error. Registration
 * picks the child or adult call from userIsCOPPA, and both calls share AdultRegistrationCallBack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

public class NorroZoRegistrationUI : ADisplayWindow
{
    NorroZoManager smManager;
    [SerializeField] LoginCredentials loginInfo;
    [SerializeField] DateDropdownComponent inputDate;
    [SerializeField] GameObject expandedGO;
    [SerializeField] UITable expandedContainer;
    [SerializeField] GameObject parentLabel;
    [SerializeField] UILabel parentEmail;
    [SerializeField] UILabel emailTitle;
    [SerializeField] UILabel emailInput;
    [SerializeField] UIToggle termsToggle;
    [SerializeField] UIToggle emailOptInToggle;
    [SerializeField] GameObject loginButton;
    ErrorWindowUI errorWindow;

    [SerializeField] GameObject accountInput;
    [SerializeField] GameObject confirmation;
    [SerializeField] UILabel confirmUsername;
    /// <summary>
    /// The current step's sprite has "_active" appended to its sprite name, and currentStep holds
    /// its index.
    /// </summary>
    [SerializeField] UISprite[] stepDisplay;
    int currentStep;

    [SerializeField] GameObject contentPanel;
    /// <summary>
    /// Recomputed from the chosen birth date each time DisplayFieldsBasedOnAge runs. It selects
    /// both the visible email fields and RegisterKid versus RegisterAdult.
    /// </summary>
    bool userIsCOPPA = true;
    public float animStrength = 2;

    bool inputHasFocus = false;
    PendingAccountUI pendingUI;

    public void ClickedOnInput() {
        inputHasFocus = true;
    }

    /// <summary>
    /// ClickedOnInput marks that an input was tapped. Once the UI camera reports no input focus,
    /// the panel springs back to zero and the flag is cleared, so this runs once per tap.
    /// </summary>
    void Update() {
        if (inputHasFocus) {
            if (UICamera.inputHasFocus == false) {
                ResetScreenPosition();
                inputHasFocus = false;
            }
        }
    }

	void Awake ()
	{
		smManager = GameObject.Find("NorroZoManager").GetComponent<NorroZoManager>();

        // OpenParams resets the step sprites and moves the panel to zero. AnimateForLoginCreds
        // then raises the panel again for the first-step inputs.
        OpenParams();
        expandedGO.SetActive(false);
        loginButton.SetActive(true);
        termsToggle.value = false;
        loginInfo.SetFocusToUsername();
        AnimateForLoginCreds();
        // Picking a birth year updates the email fields right away, not only when Continue is
        // pressed.
        inputDate.onSelectedYear += DisplayFieldsBasedOnAge;
    }
    /// <summary>
    /// Clears the inputs and returns to the first page. Step sprites are left alone here and are
    /// reset by OpenParams on the next open.
    /// </summary>
    public override void Close() {
        base.Close();

        loginInfo.ClearFields();
        inputDate.ResetValues();
        expandedGO.SetActive(false);
        loginButton.SetActive(true);
        accountInput.SetActive(true);
        confirmation.SetActive(false);
    }

    protected override void OpenParams() {
        ResetDisplaysToStepOne();
    }

    /// <summary>
    /// When the Terms of Service button is pressed
    /// </summary>
    public void ShowTermsOfService() {
        ((NorroZoUIManager)uiMan).GetHSContent().ShowTermsOfService();
    }

    #region Display Changing Methods
    /// <summary>
    /// Sets the UI to begin account creation
    /// </summary>
    void ResetDisplaysToStepOne() {
        // Replace makes this reset repeatable, so repeated opens never build "_active_active".
        // stepDisplay needs at least three entries.
        stepDisplay[0].spriteName = stepDisplay[0].spriteName.Replace("_active", string.Empty); //Reset Sprite
        stepDisplay[1].spriteName = stepDisplay[1].spriteName.Replace("_active", string.Empty); //Reset Sprite
        stepDisplay[2].spriteName = stepDisplay[2].spriteName.Replace("_active", string.Empty); //Reset Sprite
        
        stepDisplay[0].spriteName += "_active";
        currentStep = 0;

        ResetScreenPosition();
    }
    #endregion

    #region UI Interaction
    /// <summary>
    /// Returns to the account selection window
    /// </summary>
    public void ReturnToAccountSelect() {
        Close();
        
        if (sfxManager.instance != null) { sfxManager.instance.Play("default"); }
        uiMan.OpenUIThroughDisplayQueue("NorroZoAccountUI");
    }
    #endregion

    #region Move Screen
    /// <summary>
    /// Animates the screen upwards. This makes extra room for the UIInputs
    /// </summary>
    public void AnimateForLoginCreds() {
        // The spring target is an absolute position, 97 units up on y, while ResetScreenPosition
        // targets zero.
        SpringPanel.Begin(contentPanel, new Vector3(0f, 97f, 0f), animStrength);
    }
    /// <summary>
    /// Resets the screen back to its zero position
    /// </summary>
    public void ResetScreenPosition() {
        SpringPanel.Begin(contentPanel, Vector3.zero, animStrength);
    }
    #endregion

    #region AccountCreationMethods
    /// <summary>
    /// The analytics event is sent before validation, so a failed Continue is still tracked with
    /// whatever empty field and error were found. Only after AreLoginCredsValid passes does the
    /// page advance to step two and show the age-based email section.
    /// </summary>
    public void OnContinue() {
        //close date drop downs in case they are open
        inputDate.CloseAllDropDowns();
        Dictionary<string, string> swrveEventValues = new Dictionary<string, string>();
        swrveEventValues.Add("Age", CalculateAge());

        //check if all login fields are filled
        string emptyField = GetEmptyFieldLogin();
        if (emptyField != string.Empty) {
            swrveEventValues.Add("Field Empty", emptyField);
        }
        print(emptyField + " " + emailOptInToggle.gameObject.activeSelf);

        
        //check for errors
        string errors = GetInvalidCredentials(false);
        if (errors != string.Empty) {
            swrveEventValues.Add("Error", errors);
        }
        //Send tracking event
        SwrveManager.Instance.SendEvent("Continue|Continue", swrveEventValues);



        // Runs the same checks again, but this time shows the first error and clears the fields
        // involved.
        if (!AreLoginCredsValid())
            return;

        //send tracking event
        SwrveManager.Instance.SendEvent("Enter Information|Pass Registration Tutorial Event 1|Enter Information");



        loginButton.SetActive(false);
        ShowNextStep();

        DisplayFieldsBasedOnAge();
        expandedGO.SetActive(true);
        expandedContainer.Reposition();

        ResetScreenPosition();
    }

    void DisplayFieldsBasedOnAge() {
        CalculateUserIsCOPPA();
        if (userIsCOPPA)
            DisplayUnderThirteenLogin();
        else
            ResetToAdult();
    }
    void CalculateUserIsCOPPA() {
        int[] birthDate = inputDate.GetInputtedDate();
        // Age here is just the year difference. Only at exactly 13 do month and day decide the
        // outcome.
        int age = DateTime.Now.Year - birthDate[0];

        //make decision on age
        if (age > 13) {
            userIsCOPPA = false;
        }
        else if (age == 13) {
            if (birthDate[1] > System.DateTime.Now.Month) {
                userIsCOPPA = true;
            } else {
                if(birthDate[1] == System.DateTime.Now.Month) {
                    if(birthDate[2] > System.DateTime.Now.Day) {
                        userIsCOPPA = true;
                        return;
                    }
                }
                userIsCOPPA = false;
            }
        }
        else { //under 13
            userIsCOPPA = true;
        }
    }

    //get current age. just used for swrve analytics
    string CalculateAge()
    {
        // Buckets come from the year difference alone, ignoring month and day. A difference of 13
        // to 17 reports "17 or younger", 18 and up reports "18 or above", and anything lower
        // reports "12 or younger".
        int[] birthDate = inputDate.GetInputtedDate();
        int age = DateTime.Now.Year - birthDate[0];

        // The specific year, month and day tested here are reported as "Missing Age" instead of
        // being bucketed.
        if(birthDate[0]==2016 && birthDate[1]==1 && birthDate[2] == 1)
        {
            return "Missing Age";
        }
        else if (age < 13) { return "12 or younger"; }
        else if (age > 12 && age <= 17) { return "17 or younger"; }
        else if (age > 17 ) { return "18 or above"; }


        return "Missing Age";
    }

    void DisplayUnderThirteenLogin() {
        emailOptInToggle.gameObject.SetActive(false);
        // The Localize component is switched off so it cannot replace the parent-email title set
        // by hand. ResetToAdult sets the title directly without switching the component back on.
        emailTitle.GetComponent<Localize>().enabled = false;
        emailTitle.text = LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_PARENTEMAIL");
        parentLabel.SetActive(true);

        // The table is repositioned because hiding the opt-in and showing the parent label change
        // which rows are laid out.
        expandedContainer.Reposition();
    }
    void ResetToAdult() {
        emailOptInToggle.gameObject.SetActive(true);
        parentLabel.SetActive(false);

        emailTitle.text = LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_YOUREMAIL");
        expandedContainer.Reposition();
    }

    /// <summary>
    /// Moves the "_active" suffix to the next sprite. It is called from OnContinue (0 to 1) and
    /// after a successful registration (1 to 2), so currentStep must be below the last index when
    /// called.
    /// </summary>
    void ShowNextStep() {
        if (sfxManager.instance != null) { sfxManager.instance.Play("menu-click-1"); }

        stepDisplay[currentStep].spriteName = stepDisplay[currentStep].spriteName.Replace("_active", string.Empty); //Reset Sprite
        currentStep++;
        stepDisplay[currentStep].spriteName += "_active";
    }

    /// <summary>
    /// Index or Account Creation button clicked. Submits account registration.
    /// </summary>
    public void CreateAccount() {
        SubmitRegistration();
    }
    void SubmitRegistration() {
        // Login fields are validated again before the email and terms checks. Each failure path
        // sends a Continue event with the age bracket, the first empty field and the first error.
        if (!AreLoginCredsValid()) {
            Dictionary<string, string> swrveEventValues = new Dictionary<string, string>();
            swrveEventValues.Add("Age", CalculateAge());
            swrveEventValues.Add("Error", GetInvalidCredentials());

            string emptyField = GetEmptyFieldAll();
            if (emptyField != string.Empty) { swrveEventValues.Add("Field Empty", emptyField); }

            SwrveManager.Instance.SendEvent("Continue|Continue", swrveEventValues);
            return;
        }
        // Terms are checked before email here, while GetInvalidCredentials checks email first. So
        // when both are invalid, the error shown and the error tracked can differ.
        if (!AreEmailAndTermsValid()) {
            Dictionary<string, string> swrveEventValues = new Dictionary<string, string>();
            swrveEventValues.Add("Age", CalculateAge());
            string emptyField = GetEmptyFieldAll();
            if (emptyField != string.Empty) { swrveEventValues.Add("Field Empty", emptyField); }
            
            swrveEventValues.Add("Error", GetInvalidCredentials());
            SwrveManager.Instance.SendEvent("Continue|Continue", swrveEventValues);
            
            return;
        }

        if (sfxManager.instance != null) { sfxManager.instance.Play("menu-click-2"); }
        RegisterAccount();
    }
   
    #region VALIDATING LOGIN
    bool AreLoginCredsValid() {
        //get credentials
        string[] loginCredentials = loginInfo.GetLoginInfo();
        //check username
        try {
            // Any return value is ignored. Only a thrown exception counts as a failure, and its
            // message is what the user sees.
            smManager.IsValidUsername(loginCredentials[0]);
        }
        catch (Exception e) {
            uiMan.ShowError(e.Message);
            // An invalid username clears only that field. A bad password clears both password
            // fields, and a mismatch clears nothing.
            loginInfo.ClearUsername();
            return false;
        }
        //check password
        try {
            smManager.IsValidPassword(loginCredentials[1]);
        }
        catch (Exception e) {
            uiMan.ShowError(e.Message);
            loginInfo.ClearPasswords();
            return false;
        }

        //check re-entered password
        try {
            smManager.PasswordsMatch(loginCredentials[1], loginCredentials[2]);
        }
        catch (Exception e) {
            uiMan.ShowError(e.Message);
            return false;
        }

        try {
            IsValidBirthday();
        }
        catch (Exception e) {
            uiMan.ShowError(e.Message);
            return false;
        }

        return true;
    }
    void IsValidBirthday() {
        int[] birthDate = inputDate.GetInputtedDate();
        // An impossible date, such as day 31 in a 30-day month, makes this constructor throw.
        // AreLoginCredsValid shows that exception's message too.
        DateTime birthday = new DateTime(birthDate[0], birthDate[1], birthDate[2]);

        //check for date
        if (birthday > DateTime.Now) {
            throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_INVALIDBIRTHDAY"));
        }
    }
    string GetInvalidCredentials(bool checkExtendedFields = true) {
        // The error sound plays on every call, before any check, so each caller that builds a
        // tracking message also triggers it.
        if (sfxManager.instance != null) { sfxManager.instance.Play("error"); }

        //get credentials
        string[] loginCredentials = loginInfo.GetLoginInfo();
        //check username
        try {
            smManager.IsValidUsername(loginCredentials[0]);
        }
        catch (Exception e) {
            return e.Message;
        }
        //check password
        try {
            smManager.IsValidPassword(loginCredentials[1]);
        }
        catch (Exception e) {
            return e.Message;
        }

        //check re-entered password
        try {
            smManager.PasswordsMatch(loginCredentials[1], loginCredentials[2]);
        }
        catch (Exception e) {
            return e.Message;
        }

        // Email and terms are included only when checkExtendedFields is true. The result is the
        // first failing message, or an empty string if every check passes.
        if (checkExtendedFields) {
            try {
                smManager.IsValidEmail(emailInput.text);
            }
            catch (Exception e) {
                return e.Message;
            }

            try {
                smManager.HasAcceptedTerms(termsToggle.value);
            }
            catch (Exception e) {
                return e.Message;
            }
        }

        return string.Empty;
    }
    bool AreEmailAndTermsValid() {
        //check terms
        try {
            smManager.HasAcceptedTerms(termsToggle.value);
        }
        catch (Exception e) {
            uiMan.ShowError(e.Message);
            termsToggle.value = false;
            return false;
        }

        //check email
        try {
            smManager.IsValidEmail(emailInput.text);
        }
        catch (Exception e) {
            uiMan.ShowError(e.Message);
            return false;
        }

        return true;
    }

    string GetEmptyFieldLogin() {
        string field = string.Empty;
        string[] loginCredentials = loginInfo.GetLoginInfo();
        //username
        if (loginCredentials[0] == string.Empty) {
            field = "Login Name";
        }
        else if (loginCredentials[1] == string.Empty) {
            field = "Password";
        }
        else if (loginCredentials[2] == string.Empty) {
            field = "Retype Password";
        }
        else if (emailInput.gameObject.activeSelf && emailInput.text == string.Empty) {
            field = "Email";
        }

        return field;
    }

    string GetEmptyFieldAll()
    {
        //get login fields
        string field = GetEmptyFieldLogin();

        if (field == string.Empty)
        {
            // Terms and the promo opt-in are reported only when no text field is empty and the
            // toggle is visible and unchecked. The opt-in is hidden for COPPA users.
            if (termsToggle.gameObject.activeSelf && termsToggle.value == false)
            {
                field = "Terms";
            }
            else if (emailOptInToggle.gameObject.activeSelf && emailOptInToggle.value == false)
            {
                field = "Promo";
            }

            return field;
        }

        return field;
    }
    #endregion

    void RegisterAccount() {
        string[] loginCredentials = loginInfo.GetLoginInfo();

        // Child registration omits the email opt-in value. Both branches use the same callback.
        if (userIsCOPPA) {
            smManager.RegisterKid(loginCredentials[0], loginCredentials[1], loginCredentials[2], inputDate.GetFormattedBirthDate(), emailInput.text, AdultRegistrationCallBack);
        }
        else {
            smManager.RegisterAdult(loginCredentials[0], loginCredentials[1], loginCredentials[2], inputDate.GetFormattedBirthDate(), emailInput.text, emailOptInToggle.value, AdultRegistrationCallBack);
        }
    }
    /// <summary>
    /// A result of 0 counts as success and leads to the confirmation page. Any other result with an
    /// empty message is treated as the server being unreachable.
    /// </summary>
    void AdultRegistrationCallBack(int result, string message) {
        Debug.Log(result + " | " + message);
        Dictionary<string, string> swrveEventValues = new Dictionary<string, string>();
        swrveEventValues.Add("Age", CalculateAge());
        if (result == 0) {
            //send tracking event
            SwrveManager.Instance.SendEvent("Continue|Continue", swrveEventValues);
            SwrveManager.Instance.SendEvent("Enter Email|Pass Registration Tutorial Event 2|Enter Email");

            // This second ShowNextStep moves the highlight to the third sprite.
            ShowNextStep();
            ShowConfirmation();
        }
        else {
            if (message == string.Empty) {
                uiMan.OpenUIImmediately("CantReachSMServersUI");
                swrveEventValues.Add("Error", "Couldn't reach servers");
            } else {
                uiMan.ShowError(GetLocalizedErrorMessage(message));
                swrveEventValues.Add("Error", message);
            }

            //send tracking event, unsuccessful account creation
            SwrveManager.Instance.SendEvent("Continue|Continue", swrveEventValues);
        }
    }
    string GetLocalizedErrorMessage(string message) {
        // Server text is matched by substring, and the placeholder in the translation is filled
        // from the current form, e.g. "<username>" becomes the entered login name.
        if (message.Contains("user already exists")) {
            string translation = LocalizationManager.GetTermTranslation("SMAccount/SMSERVER_INVALID_USEREXISTS");
            translation = translation.Replace("<username>", loginInfo.GetLoginInfo()[0]);
            return translation;
        }
        else if (message.Contains("email address")) {
            string translation = LocalizationManager.GetTermTranslation("SMAccount/SMSERVER_INVALID_EMAILEXISTS");
            translation = translation.Replace("<email>", emailInput.text);
            return translation;
        }
        else if (message.Contains("password length")) {
            return LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_PASSWORDLENGTH");
        }

        Debug.Log(string.Format("No case for message: {0}", message));
        return message;
    }
    #endregion

    #region CONFIRMATION
    void ShowConfirmation() {
        accountInput.SetActive(false);
        confirmUsername.text = loginInfo.GetLoginInfo()[0];
        confirmation.SetActive(true);
    }
    #endregion

    #region LOGIN PROCESS
    /// <summary>
    /// Logs in with the newly registered account
    /// </summary>
    public void LoginToSM() {
        if (sfxManager.instance != null) { sfxManager.instance.Play("success"); }

        string[] loginCredentials = loginInfo.GetLoginInfo();
        // The stored Username is the key NorroZoLoginUI checks when deciding whether to skip its
        // server call.
        PlayerPrefs.SetString("Username", loginCredentials[0]);
        PlayerPrefs.SetString("Password", loginCredentials[1]);

        smManager.Login(loginCredentials[0], loginCredentials[1], LogInCallback);
    }

    void LogInCallback(bool success, string message) {
        Dictionary<string, string> swrveEventValues = new Dictionary<string, string>();
        swrveEventValues.Add("Age", CalculateAge());
        // Both tracking events are sent before the result is examined, so they fire on success and
        // failure alike.
        SwrveManager.Instance.SendEvent("Continue|Continue", swrveEventValues);


        SwrveManager.Instance.SendEvent("Confirmation|Pass Registration Tutorial Event 3|Confirmation");


        if (success) {
            if (message != string.Empty) {
                pendingUI = (PendingAccountUI)uiMan.OpenUIImmediately("PendingAccountUI");

                // A non-empty success message is split on '|', and the part after the first '|' is
                // passed as the day count.
                string[] pendingInfo = message.Split('|');
                pendingUI.UpdateDays(pendingInfo[1]);
                pendingUI.onClose += GoToMainMenu;
            } else {
                GoToMainMenu();
            }
        }else {
            // A failed login still opens the pending window with a fixed day count of "5", and
            // goes to the main menu when that window closes.
            pendingUI = (PendingAccountUI)uiMan.OpenUIImmediately("PendingAccountUI");
            pendingUI.UpdateDays("5");
            pendingUI.onClose += GoToMainMenu;            
        }
    }

    /// <summary>
    /// Open Helpshift widget
    /// </summary>
    public void ShowHelpShift() {
        if (sfxManager.instance != null) { sfxManager.instance.Play("default"); }
        ((NorroZoUIManager)uiMan).GetHSContent().TroubleRegistering();
    }

    void GoToMainMenu() {
        if (pendingUI != null) {
            // Unhooking keeps the handler from stacking up if the same pending window is
            // subscribed to again.
            pendingUI.onClose -= GoToMainMenu;
        }
        ((NorroZoUIManager)uiMan).CloseAllWindowsAndGoToMainMenu(0.25f);
    }
    #endregion

}
