/*
 * Shows a servo angle as text and, when tapped, swaps it for a scrolling list of angles. Opening
 * moves the panel to the last sibling so it draws above the others, shows the mask and enlarges
 * the list. HideDropdownMenu undoes each step, restores the original sibling index and stores the
 * passed index as Angle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServoAnglePanel : MonoBehaviour
{
    private int _angle;
    [SerializeField] private Text _angleUI;

    public int Angle
    {
        get { return _angle; }
        set
        {
            _angle = value;
            _angleUI.text = value.ToString() + "º";
        }
    }

    private Button btn;
    private Mask mask;
    private ServoAngleSelector canvas;

    public GameObject dropdownmenu;
    private int origIndex;

    private void Awake()
    {
        mask = dropdownmenu.transform.parent.GetComponent<Mask>();
        canvas = dropdownmenu.GetComponent<ServoAngleSelector>();
        btn = _angleUI.GetComponent<Button>();
        btn.onClick.AddListener(ShowDropdownMenu);
        mask.showMaskGraphic = false;
        dropdownmenu.SetActive(false);
        // Recorded only once here, so the menu returns the panel to its index at Awake time.
        origIndex = this.gameObject.transform.GetSiblingIndex();
    }

    private void ShowDropdownMenu()
    {
        this.gameObject.transform.SetAsLastSibling();
        mask.showMaskGraphic = true;
        dropdownmenu.SetActive(true);
        canvas.IncreaseCanvas(mask.GetComponent<RectTransform>());
        _angleUI.transform.parent.gameObject.SetActive(false);
    }

    public void HideDropdownMenu(int index)
    {
        this.gameObject.transform.SetSiblingIndex(origIndex);
        mask.showMaskGraphic = false;
        canvas.DecreaseCanvas(mask.GetComponent<RectTransform>());
        _angleUI.transform.parent.gameObject.SetActive(true);
        dropdownmenu.SetActive(false);
        Angle = index;
    }
}
