/*
 * Reorders FrontObject among its siblings. On enable it takes BackObject's sibling index, and on
 * disable it moves one index later than its current position.
 */
using UnityEngine;

public class SiblingFlip : MonoBehaviour
{
    public GameObject FrontObject;
    public GameObject BackObject;
   
    private void OnEnable()
    {
        int currIndexSibling = BackObject.transform.GetSiblingIndex();
        FrontObject.transform.SetSiblingIndex(currIndexSibling);
    }

    private void OnDisable()
    {
        int currIndexSibling = FrontObject.transform.GetSiblingIndex();
        FrontObject.transform.SetSiblingIndex(currIndexSibling + 1);
    }
    
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
