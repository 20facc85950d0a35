/*
 * Keeps an input field's number between 0 and numberLimit. Typing that makes the text unparsable
 * or over the limit has its last character removed, while the Value setter clamps the number and
 * rewrites the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class valueControl : MonoBehaviour
{
    private InputField myNumber;
    public int numberLimit;

    private int _value;
    public int Value
    {
        get{return _value;}
        set{_value = Mathf.Clamp(value, 0, numberLimit) ; myNumber.text = Value.ToString();}
    }

    void Awake()
    {
        myNumber = GetComponent<InputField>();

        myNumber.onValueChange.AddListener(delegate{checkLimit();});
    }

    /// <summary>
    /// With numberLimit 50, typing 5 and then 7 gives 57, which is over 50, so the text is cut back
    /// to 5. That edit fires onValueChange again and re-checks 5. Empty text leaves _value
    /// unchanged.
    /// </summary>
    void checkLimit()
    {
        if (myNumber.text == null)
        {
            Value = 0;
            return;
        } 

        if (myNumber.text.Length > 0)
        {
           int myNumberCheck;

           if (int.TryParse(myNumber.text, out myNumberCheck))
           {
               if (myNumberCheck <= numberLimit)
               { 
                   _value = myNumberCheck;
               }
               else
               {
                   myNumber.text = myNumber.text.Remove(myNumber.text.Length - 1);
               }

           }
           else
           {
               myNumber.text = myNumber.text.Remove(myNumber.text.Length - 1);
           }
        }
    } //end check limit
}
