/*
 * Clones baseBlocker when triggerBlock is ticked. Update clears the flag first, so one tick makes
 * one clone. TestBlock passes the clone to Radical.SetParent with uiPiece's parent, resets its
 * local position and scale, then moves uiPiece to the last sibling slot.
 */
using UnityEngine;
using Radical = RadicalLibrary.Radical;

public class BlockingTest : MonoBehaviour
{
    public bool triggerBlock;

    public GameObject baseBlocker;
    public Transform uiPiece;

    void OnEnable()
    {
        print("enable test");
    }

    // Update is called once per frame
    void Update()
    {
        if (triggerBlock)
        {
            triggerBlock = false;
            TestBlock();
        }
    }

    public void TestBlock()
    {
        GameObject newBlocker = Instantiate(baseBlocker);
        Transform blockerTran = newBlocker.transform;
        newBlocker.SetActive(true);

        Transform uiParent = uiPiece.parent;
        Radical.SetParent(newBlocker, uiParent.gameObject, false);

        blockerTran.localPosition = Vector3.zero;
        blockerTran.localScale = new Vector3(100, 100, 1);
        uiPiece.SetAsLastSibling();
    }
}
