/*
 * Runs a chain of attached VSLObjects as a loop body a set number of times. AttachList stores the
 * head object, and RefreshObjList turns it into VSLObjList through the head's getObjectArray,
 * moves the head to the attach point and sets the base object's next-point Y offset from the body
 * length. StartLoop resets the counters and hands the first body object a call back to
 * IncrementLoop. IncrementLoop then walks the slots, counts down passes and calls Done on the base
 * VSLObject when they run out. Save and Load keep only the iteration count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class LoopObj : MonoBehaviour
{

    [SerializeField]
    private
    VSLObject[] VSLObjList;

    [SerializeField]
    private
    GameObject listAttachObj;

    [SerializeField]
    private
    Vector2 listAttachPoint = new Vector2(0, 0);

    [SerializeField]
    private
    VSLObject attachedObj;

    [SerializeField]
    private
    int iterationsLeft;

    [SerializeField]
    private
    int loopIterations = 1;

    [SerializeField]
    private
    float nextPointIncrement = -35;

    private
    VSLObject baseObj;

    private
    int currentSlot = 0;

    [SerializeField]
    float nextPointOffset;

    [SerializeField]
    Text textBox;

    void Start()
    {
        GetMainScript();

        RefreshObjList();

        if (textBox != null)
        {
            textBox.text = Convert.ToString(loopIterations);
        }

        RefreshLoopAttachPos();
    }

    public string Save()
    {
        string outString = GetType().Name + "," + loopIterations.ToString();
        return outString;
    }

    public void Load(string dataIn)
    {
        string[] preString;
        preString = dataIn.Split(',');
        // Expects the type name and then the count; data for another type is ignored, a missing
        // second field throws, and non-numeric text makes Convert.ToInt32 throw.
        if (GetType().Name == preString[0])
        {
            setIterations(Convert.ToInt32(preString[1]));
        }
    }



    // Update is called once per frame
    void Update()
    {

    }

    public bool isObjectAttached()
    {
        if (attachedObj == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public VSLObject getAttachedObj()
    {
        return attachedObj;
    }

    public Vector2 getLoopAttachPos()
    {
        RefreshLoopAttachPos();
        // Refreshes first, then returns a copy; without listAttachObj this is the last stored
        // point.
        return new Vector2(listAttachPoint.x, listAttachPoint.y);

    }


    public void RefreshLoopAttachPos()
    {
        if (listAttachObj == null)
        {
            return;
        }
        listAttachPoint.x = listAttachObj.transform.position.x;
        listAttachPoint.y = listAttachObj.transform.position.y;
    }

    public int getIterations()
    {
        return loopIterations;
    }

    public void setIterations(int iterIn)
    {
        loopIterations = iterIn;

        if (textBox != null)
        {
            textBox.text = Convert.ToString(loopIterations);
        }
    }

    public void setIterDirect(int iterIn)
    {
        // Unlike setIterations, this leaves the text box showing the old count.
        loopIterations = iterIn;


    }


    public void AttachList(VSLObject objIn)
    {
        // A block just loaded from a file has not started yet.
        GetMainScript();
        attachedObj = objIn;
        VSLManager manRef = baseObj.vslMng;
        if (manRef != null)
        {
            manRef.DeleteVSLGroupLink(attachedObj);
        }
        RefreshObjList();
    }

    public void StopLoop()
    {

        RefreshObjList();

        if (attachedObj == null)
        {
            return;
        }

        if (VSLObjList != null)
        {
            for (int x = 0; x < VSLObjList.Length; x++)
            {
                VSLObjList[x].StopAll();
            }
        }

    }

    public void StartLoop()
    {
        // A count of zero or below finishes the block at once without running the body.
        if (loopIterations < 1)
        {
            baseObj.Done();
            return;
        }
        RefreshObjList();
        if (VSLObjList == null)
        {
            baseObj.Done();
            return;
        }

        if (VSLObjList.Length == 0)
        {
            baseObj.Done();
            return;
        }

        // The first pass starts here and already uses one count, so loopIterations 2 gives 1.
        iterationsLeft = loopIterations - 1;
        currentSlot = 0;

        // Passes this block's VSLObject and the name of IncrementLoop, the method that moves to
        // the next slot.
        VSLObjList[0].SelfCall(GetComponent<VSLObject>(), "IncrementLoop");
    }

    public void RefreshObjList()
    {
        if (attachedObj == null)
        {
            VSLObjList = null;
            RefreshNextPointOffset();
            return;
        }

        // Puts the head at index 0, then replaces the whole array with the head's getObjectArray
        // result.
        if (VSLObjList == null)
        {
            VSLObjList = new VSLObject[1];
            VSLObjList[0] = attachedObj;
        }

        if (VSLObjList.Length == 0)
        {
            VSLObjList = new VSLObject[1];
        }

        VSLObjList[0] = attachedObj;
        if (VSLObjList[0] != null)
        {
            VSLObjList = VSLObjList[0].getObjectArray();
        }

        RefreshLoopAttachPos();
        // Snaps x and y to the attach point and keeps the head's own z.
        attachedObj.transform.position = new Vector3(listAttachPoint.x, listAttachPoint.y, attachedObj.transform.position.z);

        LoopObj loopOldRef = attachedObj.GetComponent<LoopObj>();
        // A head that is itself a loop block is not asked to UpdateNextObjPos; any other head is.
        if (loopOldRef == null)
        {
            attachedObj.UpdateNextObjPos();
        }

        RefreshNextPointOffset();

        return;
    }

    void RefreshNextPointOffset()
    {
        if (baseObj == null)
        {
            GetMainScript();
        }

        if (baseObj == null)
        {
            return;
        }




        int objLength = 0;

        if (VSLObjList != null)
        {
            objLength = VSLObjList.Length;
        }

        // Example: offset 0, increment -35 and three body objects give -105; with no body the
        // offset stays at nextPointOffset.
        float outValue = nextPointOffset + (nextPointIncrement * objLength);
        baseObj.setNextPointYOffset(outValue);
    }



    public void CheckForDetach()
    {
        if (attachedObj == null)
        {
            return;
        }
        // see if we're linked but not part of the same VSLObject tree as parent

        if (baseObj == null)
        {
            GetMainScript();
        }

        if (baseObj == null)
        {
            return;
        }

        VSLManager manRef = baseObj.vslMng;
        if (manRef == null)
        {
            return;
        }

        // When checkForGroup reports the head, the link is dropped; the refresh then nulls the
        // list and resets the offset.
        if (manRef.checkForGroup(attachedObj))
        {
            attachedObj = null;
            RefreshObjList();
        }

    }

    void GetMainScript()
    {
        if (baseObj != null)
        {
            return;
        }
        baseObj = GetComponent<VSLObject>();
    }

    public void IncrementLoop()
    {
        if (baseObj != null)
        {
            // An inactive base object ends the chain here, with no slot advanced and no further
            // call made.
            if (!baseObj.GetActive())
            {
                return;
            }
        }
        currentSlot++;

        // Trace with two passes over three objects: slots 1 and 2 run, the third call wraps to 0
        // with iterationsLeft 0, slots 1 and 2 run again, and the next wrap takes it to -1 and
        // calls Done.
        if (currentSlot >= VSLObjList.Length)
        {
            iterationsLeft--;
            currentSlot = 0;
            if (iterationsLeft < 0)
            {
                baseObj.Done();
                return;
            }
        }

        VSLObjList[currentSlot].SelfCall(GetComponent<VSLObject>(), "IncrementLoop");
    }

}
