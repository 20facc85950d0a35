/*
 * Appends a given string to the end of a UI Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppendCharacter : MonoBehaviour 
{
    public Text text;

    public void AppendText(string textToAppend)
    {
        text.text += textToAppend;
    }
}
