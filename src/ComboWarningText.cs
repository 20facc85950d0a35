/*
 * Places a warning panel 200 units above a node, or below it if above would pass y 427. It then
 * slides its arrow to the node's x and flips the arrow so it points back at the node.
 */
using UnityEngine;

public class ComboWarningText : MonoBehaviour {

    public RectTransform arrow;

    private RectTransform m_rt;

    public bool warningShowing {
        get {
            return gameObject.activeSelf;
        }
    }

    void Awake () {
        m_rt = transform as RectTransform;
    }

    public void ShowWarning (bool show, Vector3 nodePosition)
    {
        gameObject.SetActive (show);
        if (show)
        {
            bool flipped = false;
            var pos = m_rt.position;
            // Example: a node at y 300 gives 500, which is over 427, so the panel goes to 100 and
            // is flipped.
            pos.y = nodePosition.y + 200f;
            if (pos.y > 427f)
            {
                pos.y = nodePosition.y - 200f;
                flipped = true;
            }
            m_rt.position = pos;

            var arrowPos = arrow.position;
            arrowPos.x = nodePosition.x;
            arrow.position = arrowPos;

            // The vertical offset is local to the panel: -70 below it normally, or +70 and rotated
            // 180 degrees when flipped.
            arrowPos = arrow.localPosition;
            var rot = Vector3.zero;
            if (flipped)
            {
                arrowPos.y = 70f;
                rot.z = 180f;
            }
            else
            {
                arrowPos.y = -70f;
            }
            arrow.localPosition = arrowPos;
            arrow.localEulerAngles = rot;
        }
    }
}
