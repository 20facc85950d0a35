/*
 * Runs an editor panel for a counter. On every change, its three input fields copy their text into
 * the owning counterDad's labels, and the quit button writes the edited name back and clears
 * buildBehavior.activeEditorPanel. The creator must set fatherObj before the quit button is
 * pressed; until it is set, UpdateValues does nothing.
 */
using UnityEngine;

using UnityEngine.UI;

public class counterControl : MonoBehaviour
{
    [System.Serializable] public class myNumberInputs
    {
        public InputField input01;
        public InputField input02;
        public InputField input03;
    }

    public GameObject fatherObj;
    public InputField counterName;
    public Button quitButton;

    [Header("Editable inputs")]
    public myNumberInputs numberInputs;

    private void Awake()
    {
        quitButton.onClick.AddListener(CloseWindow);

        numberInputs.input01.onValueChange.AddListener(delegate{ UpdateValues();});
        numberInputs.input02.onValueChange.AddListener(delegate { UpdateValues(); });
        numberInputs.input03.onValueChange.AddListener(delegate { UpdateValues(); });
    }

    void CloseWindow()
    {
        counterDad father = fatherObj.GetComponent<counterDad>();
        father.myCounterName = counterName.text.ToString();

        buildBehavior.activeEditorPanel = null;
    }

    void UpdateValues()
    {
        // During creation, counterDad fills the fields before it assigns fatherObj, so the change
        // events fired by that setup are skipped by this check.
        if(fatherObj)
        {
            counterDad father = fatherObj.GetComponent<counterDad>();
            father.selectInput.input_01.text = numberInputs.input01.text;
            father.selectInput.input_02.text = numberInputs.input02.text;
            father.selectInput.input_03.text = numberInputs.input03.text;
        }
    }
}
