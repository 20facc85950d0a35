/*
 * Reads and clears the username and password fields of a login or registration form, moves input
 * focus to the username, and shows a warning while the username is 30 or more characters long.
 */
using UnityEngine;

public class LoginCredentials : MonoBehaviour
{
    [SerializeField] private UIInput username;
    [SerializeField] private UIInput password;
    [SerializeField] private UIInput confirmPassword;
    [SerializeField] private GameObject usernameWarning;

    public string[] GetLoginInfo()
    {
        // Slots are username, password and confirmation; a form without a confirmation field
        // repeats the password, so a later match check on it always passes.
        string[] loginInfo = new string[3];
        loginInfo[0] = username.value;
        loginInfo[1] = password.value;
        if (confirmPassword != null)
        {
            loginInfo[2] = confirmPassword.value;
        }
        else
        {
            loginInfo[2] = loginInfo[1]; // Copy same password
        }

        return loginInfo;
    }

    public void ClearFields()
    {
        ClearUsername();
        ClearPasswords();
    }

    public void SetFocusToUsername()
    {
        // Sets both the input's own selected state and NGUI's selected object, so the two agree on
        // which field has focus.
        username.isSelected = true;
        UICamera.selectedObject = username.gameObject;
    }

    public void ClearUsername()
    {
        username.value = string.Empty;
    }
    public void ClearPasswords()
    {
        password.value = string.Empty;
        if (confirmPassword != null)
        {
            confirmPassword.value = string.Empty;
        }
    }

    public void CheckUsernameLength()  
    {  
        // Reads text rather than value, so the check follows what the field currently shows.
        if (username.text.Length >= 30)  
        {  
            usernameWarning.SetActive(true);  
        }  
        else  
        {  
            usernameWarning.SetActive(false);  
        }  
    }  
}
