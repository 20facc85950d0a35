/*
 * When enabled, moves this object to just after the target in the sibling order if it currently
 * comes before it, so it draws in front.
 */
using UnityEngine;

public class MoveUIInfront : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    void OnEnable()
    {
        if (target == null) return;
        int targetIndex = transform.GetSiblingIndex();
        int sourceIndex = target.GetSiblingIndex();
        if (targetIndex < sourceIndex)
        {
            transform.SetSiblingIndex(sourceIndex + 1);
        }
    }
}
