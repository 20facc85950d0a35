/*
 * Popup panel that edits a counter node's three-digit maximum, one digit at a time. Each
 * Show*NumScroll method remembers which digit Text to change. It then moves the shared
 * NumberScroller onto that field and shows it. The scroller's finished-selection callback writes
 * the chosen number into the remembered field. Pressing the destroy button saves first: the three
 * digits are joined, parsed and pushed into the owning CreateCounter. Only then is the panel
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CounterEditor : NodeEditor
{
	public Button btn_destroyThis;
    public CreateCounter fatherOBJ;

    [SerializeField]
    private NumberScroller numScroll;
    [SerializeField]
    private Text onesInput;
    [SerializeField]
    private Text tensInput;
    [SerializeField]
    private Text hundredsInput;

    /// <summary>
    /// The digit field that the next scroller selection writes into. It is set by SetTextToModify.
    /// </summary>
    private Text selectedText;

    private void InitNumScroll(Text textField)
    {
        numScroll.transform.position = textField.transform.position;
        numScroll.onFinishedSelection += SetSelectionValue;
        numScroll.gameObject.SetActive(true);
    }

    private void SetSelectionValue(int numberSelected)
    {
        selectedText.text = numberSelected.ToString("0");
    }

    /// <summary>
    /// int.Parse requires the field to hold a number already. setValues fills the field from the
    /// node's digit strings.
    /// </summary>
    public void ShowOnesNumScroll()
    {
        SetTextToModify(onesInput);
        numScroll.PopulateListByIncrement(9, 1, 0);
        numScroll.SetToItemWithValue(int.Parse(onesInput.text));
    }

    public void ShowHundredsNumScroll()
    {
        SetTextToModify(hundredsInput);
        numScroll.PopulateListByIncrement(9, 1, 0);
        numScroll.SetToItemWithValue(int.Parse(hundredsInput.text));
    }

    public void ShowTensNumScroll()
    {
        SetTextToModify(tensInput);
        numScroll.PopulateListByIncrement(9, 1, 0);
        numScroll.SetToItemWithValue(int.Parse(tensInput.text));
    }

    private void SetTextToModify(Text textField)
    {
        selectedText = textField;
        InitNumScroll(textField);
    }

    /// <summary>
    /// Destroy is registered before the click sound, so both run on a press. The sound is added
    /// only if an sfxManager instance exists at Awake.
    /// </summary>
    private void Awake()
    {
        if (btn_destroyThis)
        {
            btn_destroyThis.onClick.AddListener(destroyThis);
            if (sfxManager.instance != null)
            {
                btn_destroyThis.onClick.AddListener(() => sfxManager.instance.defaultButton.Play());
            }
        }
    }

    /// <summary>
    /// Fields are filled only when fatherOBJ is set, so the caller must assign it first. n01 is
    /// hundreds, n02 tens and n03 ones.
    /// </summary>
    public void setValues(string n01, string n02, string n03, string counterName, int currentIndex)
    {
        if (fatherOBJ)
        {
            onesInput.text = n03;
            tensInput.text = n02;
            hundredsInput.text = n01;
        }
    }

    void saveVariables()
    {
        if (fatherOBJ)
        {
            int newCounteMax = 0;
            // The digits are joined in the order hundreds, tens, ones. For example "1" + "2" + "3"
            // gives "123", which becomes 123.
            if (!int.TryParse(hundredsInput.text + tensInput.text + onesInput.text, out newCounteMax))
            {
                print("CreateCounter: An error occured parsing Counter fields.");
            }
            else
            {
                fatherOBJ.CounterMax = newCounteMax;
            }

            // The node display is refreshed even when parsing failed, and CounterMax then keeps
            // its old value.
            fatherOBJ.setValuesShowCounter();
        }
    }

    /// <summary>
    /// Saving runs before Destroy so the digit Text components are still readable.
    /// </summary>
    void destroyThis()
    {
        saveVariables();
        Destroy(this.gameObject);
    }
}
