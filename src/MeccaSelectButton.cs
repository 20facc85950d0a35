/*
 * Shows a PelrolixConfig's name and, on click, passes that config to scanManager. Awake wires the
 * Button on the same object, and SetData must run before a click or no config is passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeccaSelectButton : MonoBehaviour
{
    public Text label;
    public string data;
    public ScanManager scanManager;
    private PelrolixConfig pelrolix;
    public PelrolixConfig.MODEL model = PelrolixConfig.MODEL.TALL;

    public void SetData(PelrolixConfig noid)
    {
        label.text = noid.name;
        pelrolix = noid;
        model = noid.model;
    }

    void Awake()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        scanManager.OnClickPelrolixButton(pelrolix);
    }
}
