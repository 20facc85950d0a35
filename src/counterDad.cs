/*
 * Turns a button into the opener of a counter editor. When buildBehavior.canCreateEditorPanel
 * allows it, a click instantiates myCounterEditor under the object named Root and registers it as
 * buildBehavior.activeEditorPanel. It then copies the three label texts and the counter name into
 * it, and the editor later writes back through selectInput and myCounterName.
 */
using UnityEngine;
using UnityEngine.UI;

public class counterDad : MonoBehaviour
{
    [System.Serializable]
    public class myInputs
    {
        public Text input_01;
        public Text input_02;
        public Text input_03;
    }

    public GameObject myCounterEditor;

    private Button thisButton;

    public myInputs selectInput;

    public string myCounterName = "Counter 01";

    private void Awake()
    {
        thisButton = GetComponent<Button>();
        thisButton.onClick.AddListener(createEditorPanel);
    }

    void createEditorPanel()
    {
        if(buildBehavior.canCreateEditorPanel)
        {
            GameObject spawnEditor;
            counterControl editorControl;
            RectTransform thisRect;

            spawnEditor = GameObject.Instantiate(myCounterEditor) as GameObject;
            editorControl = spawnEditor.GetComponent<counterControl>();
            thisRect = spawnEditor.GetComponent<RectTransform>();

            // Passing false keeps the prefab's local layout instead of its world position; a scene
            // object named Root must exist for Find to return it.
            thisRect.transform.SetParent(GameObject.Find("Root").transform as RectTransform, false);

            buildBehavior.activeEditorPanel = spawnEditor;

            editorControl.numberInputs.input01.text = selectInput.input_01.text;
            editorControl.numberInputs.input02.text = selectInput.input_02.text;
            editorControl.numberInputs.input03.text = selectInput.input_03.text;

            editorControl.counterName.text = myCounterName;

            // Assigned last, after the text copies, so the editor's change listeners do not write
            // back while it is being filled.
            editorControl.fatherObj = gameObject;
        }    
    }

    
}
