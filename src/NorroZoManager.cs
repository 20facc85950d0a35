/*
 * Client for an account web service. Local checks throw exceptions that carry localized messages,
 * while the registration, login and password-reset calls post form data. Each call starts
 * SendWebRequest as a coroutine on this component; it polls until the request finishes, parses the
 * JSON reply with MiniJSON and reports to the caller's callback as an int code and a message. In
 * these codes 0 means success and -1 a failure the code detects itself, while other values pass
 * the server's status through. Login also writes account flags and, on success, the credentials to
 * PlayerPrefs, and Logout deletes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HTTP;
using System;
using MiniJSON;
using I2.Loc;

public class NorroZoManager : MonoBehaviour {
	private const bool isDevelopment = false;
	public const bool isDebug = false;
	private string m_URL = "https://api.studio-accounts.example/";

	public enum Gender
	{
		male,
		female,
		unknown
	}

    void Start()
    {

    }
	
	/// <summary>
	/// Validators report failure by throwing an Exception whose message is the translated error
	/// text, so a caller that catches it can show the message directly.
	/// </summary>
	public  void HasAcceptedTerms(bool accepted)
	{
		if(!accepted)
		{
			throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_ACCEPTTERMS"));
		}
	}
	
	public  void IsValidUsername(string login)
	{
		// Only an exactly empty string fails; whitespace-only input passes.
		if(login == string.Empty)
		{
			throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_BLANKUSERNAME"));
		}
	}
	public  void IsValidPassword(string password)
	{
		if(password == string.Empty)
		{
			throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_BLANKPASSWORD"));
		}
	}
	public  void PasswordsMatch(string password, string confirmPassword)
	{
		// Ordinal comparison, so a difference only in letter case counts as a mismatch.
		if(password != confirmPassword)
		{
			throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_MISMATCHPASSWORD"));
		}
	}
	/// <summary>
	/// One shared validator; its internal flag is reset on each call.
	/// </summary>
	EmailValidator emailValidator = new EmailValidator();
	
	/// <summary>
	/// Either throws or returns true, never false.
	/// </summary>
	public  bool IsValidEmail(string email)
	{
		if(email == string.Empty)
		{
			throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_BLANKEMAIL"));
		}
		if (!emailValidator.IsValidEmail(email))
		{
			throw new Exception(LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_INVALIDEMAIL"));
		}
		return true;
	}

	public void RegisterKid(string username, string password,  string repeatpassword, 
							string dateofbirth, string parentemail, Action<int, string> RegistrationCallback)
	{
        
        WWWForm postData = new WWWForm();
        postData.AddField("userName", username);
        postData.AddField("password", password);
        postData.AddField("confirmPassword", repeatpassword);
        postData.AddField("dateOfBirth", dateofbirth);
        postData.AddField("parentEmail", parentemail);
        string redirectURL = "http://legacy.studio-accounts.example/account/activate.php?token=${token}";
        // A regular string, not an interpolated one, so ${token} is sent as literal text.
        redirectURL = "http://www.toy-company.example/account/activate.php?token=${token}";
        postData.AddField("redirect", redirectURL);
		
        Request request = new Request(m_URL + "account/register/kid", postData);
		// The wrapper only forwards, so the caller receives SendWebRequest's code and message
		// unchanged.
		StartCoroutine(SendWebRequest(request, "RegisterKid", delegate(int didSucceed, string errorMessage)
		{
			RegistrationCallback(didSucceed, errorMessage);
		}));
	}


	public void RegisterAdult(string username, string password,  string repeatpassword, 
							string dateofbirth, string email, bool isEmailOptIn, Action<int, string> RegistrationCallback)
	{
        Debug.Log("Registring adult");
        Debug.Log("Sending request to: " + m_URL + "account/register/adult");
        WWWForm postData = new WWWForm();
		postData.AddField("userName", username);
		postData.AddField("password", password);
		postData.AddField("confirmPassword", repeatpassword);
		postData.AddField("dateOfBirth", dateofbirth);
		postData.AddField("email", email);
		postData.AddField("referral", "pelrolix");
		// notifyMe is added only when the user opts in; otherwise the form has no such field.
		if(isEmailOptIn)
		{
			postData.AddField("notifyMe", "true");
		}
		
		Request request = new Request(m_URL + "account/register/adult", postData);
        Debug.Log(request.ToString());
        StartCoroutine(SendWebRequest(request, "RegisterAdult", delegate(int didSucceed, string errorMessage) 
        {
            RegistrationCallback(didSucceed, errorMessage);
        }));
	}
	
	public void ActivateAccount(string parentEmail, string dateofBirth, Gender gender)
	{	
	}
	
	public void RemoveAccount(string token)
	{
	}
	
	public void Login(string username, string password, Action<bool, string> isSuccess)
	{
		WWWForm postData = new WWWForm();
		postData.AddField("userName", username);
		postData.AddField("password", password);

		Request request = new Request(m_URL + "login", postData);

		StartCoroutine(SendWebRequest(request, "Login",
            delegate(int didSucceed, string loginMessage) 
		{
            // Only code 0 stores the credentials; a pending account is also reported as 0 (with an
            // "Account Pending|" message), so it is saved too.
            if (didSucceed == 0)
            {
                PlayerPrefs.SetString("Username", username);
                PlayerPrefs.SetString("Password", password);
                PlayerPrefs.Save();
                isSuccess(true, loginMessage);
            }
            else
            {
                isSuccess(false, loginMessage);
				}
			    
			}
		)
	    
		);
	}

    public void Logout()
    {
        // Removes the keys that Login and DetermineChildAndSharingRights write, then ends the
        // Request session.
        PlayerPrefs.DeleteKey("Username");
        PlayerPrefs.DeleteKey("Password");
        PlayerPrefs.DeleteKey("IsChild");
        PlayerPrefs.DeleteKey("CanShare");
        Request.CloseSession();
    }
	
	public void Profile(string username, string displayName, string avatar, Gender gender)
	{
	}
	
	public void UpdateProfile(string username, string displayname, string avatarID, Gender gender)
	{
	}
	
	public void RequestPasswordReset(string username, Action<bool, string> isSuccess)
	{
		WWWForm postData = new WWWForm();
		postData.AddField("userName", username);
        string redirectURL = " http://legacy.studio-accounts.example/account/new_password.php?token=";
        redirectURL = "http://www.toy-company.example/account/new_password.php?token=";
        postData.AddField("redirect", redirectURL);

        // The username goes both into the path and into the form body.
        Request request = new Request("PUT", m_URL + "/password/reset/" + username, postData);
	
		StartCoroutine(SendWebRequest(request, "RequestPasswordReset", delegate(int didSucceed, string errorMessage) 
		{
            // SendWebRequest turns reset replies into 0, 2 or -1, so any nonzero code counts as
            // failure here.
            if (didSucceed == 0)
            {
                Debug.Log("Did succeed = 0");
                isSuccess(true, errorMessage);
            }
            else
            {
                isSuccess(false, errorMessage);
            }
			
		}));
	}

    /// <summary>
    /// Polls isDone every 0.1 seconds, so completion is noticed up to that long after it happens.
    /// Each path ends with at most one callback, and the request is closed before its reply is
    /// read.
    /// </summary>
    private IEnumerator SendWebRequest(Request request, string TypeOfRequest, Action<int, string> CallBackSuccess)
    {
        request.Send();
        while (!request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }

        request.Close();
        // A transport exception and a missing response both give -1 with an empty message.
        if (request.exception == null)
        {
            if (request.response != null)
            {
                // The cast assumes the reply's top level is a JSON object; MiniJSON returns
                // objects as Dictionary<string, object>.
                Dictionary<string, object> responseDic = (Dictionary<string, object>)(MiniJSON.Json.Deserialize(request.response.Text));

                int status = -1;
                int.TryParse(responseDic["status"].ToString(), out status);

                //If this is a login request
                if (TypeOfRequest == "Login")
                {
                    
                    // In login replies an id of "0" means a failed login with the server's
                    // message. Any other id means the account was found; its child and sharing
                    // flags are stored before the expiration check.
                    if (responseDic.ContainsKey("id"))
                    {
                        if (responseDic["id"].ToString() == "0")
                        {
                            // The message is also kept in loginError.
                            loginError = responseDic["message"].ToString();
                            CallBackSuccess(-1, loginError);
                            yield break;
                        }
                        else
                        {
                            DetermineChildAndSharingRights(responseDic);

                            if (responseDic.ContainsKey("expirationDate"))
                            {
                                Debug.Log("Contains expiration date");
                                isAccountPending = false;
                                // DateTime.Parse uses the current culture, and the result is
                                // compared with local time.
                                expirationDate = DateTime.Parse(responseDic["expirationDate"].ToString());

                                if (expirationDate > DateTime.Now)
                                {
                                    isAccountPending = true;
                                    timeToExpiration = expirationDate - DateTime.Now;
                                }

                                if (isAccountPending)
                                {
                                    Debug.Log("Account is pending");
                                    // Whole days remaining are rounded down, then one is added:
                                    // 2.5 days left gives "Account Pending|3" and 0.2 days gives
                                    // "Account Pending|1".
                                    CallBackSuccess(0, "Account Pending|" + ((int)timeToExpiration.TotalDays + 1).ToString());
                                    yield break;
                                }
                                else
                                {
                                    // An expiration date that has already passed is reported with
                                    // code 1.
                                    CallBackSuccess(1, "Deleted Account");
                                    yield break;
                                }


                            }
                            else
                            {
                                CallBackSuccess(0, string.Empty);
                                yield break;
                            }



                        }

                    }
                    // Without an id key, the server's status and message pass straight through.
                    CallBackSuccess(status, responseDic["message"].ToString());
                    yield break;
                }

                if (TypeOfRequest == "RequestPasswordReset")
                {
                    Debug.Log("Password Reset Status: " +status);
                    // Only status 0 or 2 is passed on; 2 keeps the server message, and anything
                    // else becomes -1 with a fixed message.
                    if(status == 0)
                    {
                        CallBackSuccess(0, string.Empty);
                        yield break;
                    }
                    else if(status == 2)
                    {
                        CallBackSuccess(status, responseDic["message"].ToString());
                        yield break;
                    }
                    else
                    {
                        CallBackSuccess(-1, "Something went wrong please try again");
                        yield break;
                    }

                }
                //Other requests: report success, or the error message from the server
                if (status == 0)
                {
                    CallBackSuccess(0, string.Empty);
				}
				else
				{
					if(responseDic.ContainsKey("message"))
					{
                        // For a message containing "Error", the exts list is scanned in order. An
                        // entry mentioning empty fields is skipped unless it also mentions email,
                        // which returns -1 with a fixed prompt. The first entry of any other kind
                        // is returned as the message with the server status. If the scan finds
                        // neither, the top-level message is used.
                        if(responseDic["message"].ToString().Contains("Error"))
                        {
                            List<object> exists = (List<object>)(responseDic["exts"]);
                            for (int i = 0; i < exists.Count; i++)
                            {
                                if(exists[i].ToString().Contains("empty fields"))
                                {
                                    if (exists[i].ToString().Contains("email"))
                                       { 
                                         CallBackSuccess(-1, "Please enter an email address");
                                         yield break;
                                        }
                                }
                                else
                                {
                                    Debug.Log(exists[i].ToString());
                                    CallBackSuccess(status, exists[i].ToString());
                                    yield break;
                                }

                            }
                            CallBackSuccess(status, responseDic["message"].ToString());
                        }
                        else
                        {
                            CallBackSuccess(status, responseDic["message"].ToString());
                        }

					}
				}
            }
            else
            {
                CallBackSuccess(-1, string.Empty);
                yield break;
            }
        }
        else
        {
            CallBackSuccess(-1, string.Empty);
            yield break;
        }
    }

	/// <summary>
	/// IsChild stores the flag's text as given; the checks compare with "True", the text C#
	/// produces for a boolean true. A child can share only while isActive is "True", and an adult
	/// always can.
	/// </summary>
	private void DetermineChildAndSharingRights(Dictionary<string, object> responseDic)
	{
        PlayerPrefs.SetString("IsChild", responseDic["isChild"].ToString());
        if (responseDic["isChild"].ToString() == "True")
        {
            if (responseDic["isActive"].ToString() == "True")
            {
                PlayerPrefs.SetString("CanShare", "true");
            }
            else
            {
                PlayerPrefs.SetString("CanShare", "false");
            }
        }
        else
        {
            PlayerPrefs.SetString("CanShare", "true");
        }
        PlayerPrefs.Save();
	}

	/// <summary>
	/// Login state written by SendWebRequest; timeToExpiration is only assigned when the expiration
	/// date lies in the future.
	/// </summary>
	bool isAccountPending = false;
	DateTime expirationDate;
    TimeSpan timeToExpiration;
	string loginError = string.Empty;
}
