/*
 * Swaps its icon between the input and output sprites, resizing the image to each sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBModeButton : MonoBehaviour
{
    public Button button;
    public Image icon;

    public Sprite inputIcon;
    public Sprite outputIcon;

    public void SetIcon(Sprite icn)
    {
        icon.sprite = icn;
        icon.SetNativeSize();
    }

    public void SetToOutputs()
    {
        SetIcon(outputIcon);
    }

    public void SetToInputs()
    {
        SetIcon(inputIcon);
    }
}
