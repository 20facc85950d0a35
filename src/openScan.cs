using UnityEngine;

[System.Serializable]
public class openScan : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only writes a message to the console.
    /// </summary>
    public void OnClick()
    {
        print("You clicked...");
    }

}
