/*
 * Modal dialog that asks for a file name. `Start` wires input filtering and the buttons, focuses
 * the field, and disables saving until the name is non-empty. Save checks `FileHelper.FileExists`
 * with `Extension`. If the file exists, a localized alert asks first, and only on confirmation are
 * `dialogSuccess` fired with (true, name), its listeners cleared and the dialog hidden; otherwise
 * that happens at once. Save-and-new adds a `NewSheet` listener so `onNew` runs after a successful
 * save. Cancel fires (false, null).
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SetFileNameDialog : ModalDialog
{
	public delegate void OnNew();

    public InputField input;
    public Button save;
    public Button cancel;
    public Button saveAndNew;
    public OnNew onNew;
    [HideInInspector]
    public AlertDialog alertDialog=null;

	private string mExtension = string.Empty;
	/// <summary>
	/// Set by save-and-new, consumed by `NewSheet`, and cleared when an overwrite is declined.
	/// </summary>
	private bool mNewRequested = false;
    #region Property

    public string Default
    {
        get
        {
            return input.text;
        }
        set
        {
            input.text = value;
        }
    }

	public string Extension
	{
		get
		{
			return mExtension;
		}
		
		set
		{
			mExtension = value;
		}
	}
	
	#endregion
    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        // Punctuation other than '_' and '-' is replaced with '\0', which `InputField` drops, e.g.
        // a typed '.' is rejected. Symbols such as '+' are not punctuation and pass.
        if (!(addedChar == '_' || addedChar == '-') && char.IsPunctuation(addedChar))
        {
            addedChar = '\0';
        }
        return addedChar;
    }

    public void ValueChanged()
    {
        // Both save buttons track whether any text exists; `saveAndNew` is optional throughout.
        if (input.text.Length > 0)
        {
            save.interactable = true;
			if(saveAndNew!=null)
			{
				saveAndNew.interactable = true;
			}

        }
        else
        {
            save.interactable = false;
			if(saveAndNew!=null)
			{
				saveAndNew.interactable = false;
			}
        }
    }

    void Start()
    {
        input.onValidateInput += ValidateInput;
        input.onValueChanged.AddListener((string a) => { ValueChanged(); });
        save.onClick.AddListener(ClickSave);
        cancel.onClick.AddListener(ClickCancel);
		if(saveAndNew!=null)
		{
			saveAndNew.onClick.AddListener(ClickSaveAndNew);
		}
		input.ActivateInputField();
        save.interactable = false;
		if(saveAndNew!=null)
		{
			saveAndNew.interactable = false;
		}
    }

    public void ClearName()
    {
        input.text = string.Empty;
    }

	void ClickSaveAndNew()
	{
		// Added before saving so it is among the listeners fired. If the overwrite is declined,
		// the listener stays but the flag is cleared, so a later plain save does not trigger
		// `onNew`.
		dialogSuccess.AddListener (NewSheet);
		mNewRequested = true;
		ClickSave ();
	}

	void NewSheet(bool success, object result)
	{
		bool requested = mNewRequested;
		// The flag is cleared before `onNew` so one request triggers at most one new sheet.
		mNewRequested = false;
		if(success && requested && onNew!=null)
		{
			onNew();
		}
	}

    void ClickSave()
    {
        // Ignores saves while disabled, e.g. with an empty name.
        if (!save.interactable)
            return;
		if(FileHelper.instance.FileExists(input.text,mExtension))
		{
			alertDialog.ShowMessage(LocalizationManager.GetTermTranslation("ALERT_FILEEXISTS"), PageManagerSingleton.Instance.RootCanvas, false, (bool x) => 
			    {
					if (x)
					{
						// Clearing right after firing makes each listener run once per use of the
						// dialog.
						dialogSuccess.FireEvent(true, input.text);
						dialogSuccess.ClearListeners();

						if (TutorialManager.ACTIVE)
						{
							TutorialManager.instance.ProgressToNext("Save");
						}
						
						Show(false);
					}
					else
					{
						mNewRequested = false;
					}
				});
		}
		else
		{
			dialogSuccess.FireEvent(true, input.text);
			dialogSuccess.ClearListeners();
			
			Show(false);
			if (TutorialManager.ACTIVE)
			{
				TutorialManager.instance.ProgressToNext("Save");
			}
		}
    }

    void ClickCancel()
    {
        // Fired with false, so a pending `NewSheet` listener does nothing before being cleared.
        dialogSuccess.FireEvent(false, null);
        dialogSuccess.ClearListeners();
        
        Show(false);
    }
}
