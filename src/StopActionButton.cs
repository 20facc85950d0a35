/*
 * On a click, tells the VSLManager to stop all logic, if one is set.
 */
using UnityEngine;

public class StopActionButton : MonoBehaviour
{

    [SerializeField]
    VSLManager targetObject;



    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnMouseDown()
    {
        if (targetObject == null)
        {
            return;
        }

        targetObject.StopAllLogic();
    }
}
