/*
 * Turns a UI object into a drop target in the behavior builder: a trash can, a placed behavior
 * node, an else slot or an empty combo slot. OnPointerEnter records the shared DragMe icon as
 * myDroppedObject, checks whether combining would conflict and tints both sides red through
 * SetConflicted, and, when there is a container image, hides it and raises the static hasDrop
 * flag. OnPointerExit undoes the tint and clears hasDrop. OnDrop reads the recorded icon, runs
 * DragMe.cleanUp on it and then, depending on this object's components and whether the icon was a
 * MASTER or a CLONE, deletes, links, combines or creates nodes through buildBehavior. A dragged
 * arrow is instead connected to this node.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DropMe : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler
{

	public Color highlightColor = Color.yellow;

	public Image containerImage;
	public Image receivingImage;
	/// <summary>
	/// Captured from containerImage on enable and restored on the trash can after a drop or exit.
	/// </summary>
	private Color normalColor;

	/// <summary>
	/// Set on pointer enter to the dragged icon and cleared once OnDrop has handled it; OnDrop does
	/// nothing while it is empty.
	/// </summary>
	public GameObject myDroppedObject;

    /// <summary>
    /// Records whether this target tinted things red, so OnPointerExit only resets tints it set.
    /// </summary>
    private bool m_isConflicted = false;
    /// <summary>
    /// Shared by all targets; true while the pointer is over a target with a container image during
    /// a drag, and DragMe moves a CLONE's original only while it is false.
    /// </summary>
    public static bool hasDrop = false;

    public void OnEnable()
    {
        if (containerImage)
		    normalColor = containerImage.color;
    }

	#region IDropHandler implementation

	public void OnDrop(PointerEventData data)
	{
		// The trash can drops its highlight first, whatever is being dropped.
		if(tag == "TrashCan")
		{
			containerImage.color = normalColor;
		}

		if (myDroppedObject)
        {       
            // While buildBehavior has a dragArrow, the drop is ignored here.
            if (buildBehavior.instance.dragArrow != null)
            {
                return;
            }

			// DragMe icons are handled in this branch; DragDrop icons, which carry an arrow, in
			// the branch further down.
			if (DragMe.m_DraggingIcon != null && DragMe.m_DraggingIcon.GetComponent<DragMe>())
			{
                DragMe MyDropMe = myDroppedObject.GetComponent<DragMe>();
                // These values are read before cleanUp, which destroys the icon object that
                // MyDropMe belongs to.
                Vector3 heldPos = MyDropMe.transform.position;
				GameObject fatherObject = MyDropMe.myFatherObj;
				string currentTag = MyDropMe.m_Tag;
				DragMe.cleanUp(MyDropMe);


				//! ================ //
				//! ELSE CASE
				//! ================ //
				#region Else Cases
                ElseNode elseNode = GetComponent<ElseNode>();
                ComboEmptyTarget emptyNode = GetComponent<ComboEmptyTarget>();

                // Case 1: Drag directly to node
				if (elseNode != null && BehaviorNode.IsElseCapable(currentTag))
				{
					// Defaults to Servo; only the four listed tags map to other types, e.g.
					// "Timer" gives Timer and any other else-capable tag stays Servo.
					BehaviorNodeTypes.BehaviorNodeType nodeType = BehaviorNodeTypes.BehaviorNodeType.Servo;

					if (currentTag == "VoiceTrigger")
						nodeType = BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger;
					else if (currentTag == "ButtonTrigger")
						nodeType = BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger;
					else if (currentTag == "Timer")
						nodeType = BehaviorNodeTypes.BehaviorNodeType.Timer;
					else if (currentTag == "TimeOfDay")
						nodeType = BehaviorNodeTypes.BehaviorNodeType.TimeOfDay;

					// The else is linked only if the combo owning this else slot allows the type;
					// the as-cast gives null when the parent is not a ComboNode.
					if (BehaviorNode.IsComboElseValid(elseNode.parentNode as ComboNode, nodeType))
					{
						BehaviorNode theNode = null;

                        // A CLONE reuses its placed original, while a MASTER gets a newly created
                        // node for the else slot.
                        if (MyDropMe.currentType == DragMe.OBJ_TYPE.CLONE) 
                        {
                            theNode = fatherObject.GetComponent<BehaviorNode>();
                        } 
                        else if (MyDropMe.currentType == DragMe.OBJ_TYPE.MASTER) 
                        {
                            theNode = buildBehavior.instance.CreateBehaviorNodeForElse(currentTag, true);
                        }

						elseNode.SetLinkedNode(theNode);
					}
				}
                // Case 2: Drag onto another piece to make it into an else
				else if (elseNode != null && fatherObject != null && BehaviorNode.IsElseCapable(fatherObject)){

                    // A placed node becomes the else only if the combo allows its type and it is
                    // not the combo's own parent node.
                    BehaviorNode oldBehavior = fatherObject.GetComponent<BehaviorNode>();
                    if (BehaviorNode.IsComboElseValid(elseNode.parentNode as ComboNode, oldBehavior.NodeType) && oldBehavior != elseNode.parentNode)
                    {
                        buildBehavior.instance.ReadyForElse(oldBehavior);
                        elseNode.SetLinkedNode(oldBehavior);
                        
                    }
				}
				#endregion
				//! ============= //
				//! COMBO EDITING //
				//! ============= //
				#region Combo Editing
				// Case 1: Dropping new component ONTO an empty combo slot
				else if (emptyNode != null)
				{
					// For a CLONE the existing node is checked against the slot's other node; for
					// a MASTER the tag is checked, and a node is created only if combining is
					// allowed, which also marks it for the post-creation steps.
					BehaviorNode newBehaveNode = null;

					bool canCombine = true;

					bool needsReady = false;
					BehaviorNode otherNode = emptyNode.otherNode;
                    if (MyDropMe.currentType == DragMe.OBJ_TYPE.CLONE) {
                        newBehaveNode = fatherObject.GetComponent<BehaviorNode>();

                        canCombine = BehaviorNode.CanCombine(otherNode, newBehaveNode);
                    } else if (MyDropMe.currentType == DragMe.OBJ_TYPE.MASTER) {
                        canCombine = BehaviorNode.CanCombine(otherNode, currentTag);

						if (canCombine)
						{
                            newBehaveNode = buildBehavior.instance.CreateBehaviorNodeForElse(currentTag, false);
							needsReady = true;
						}
                    }
					// If combining is refused nothing is added, and the icon has already been
					// cleaned up.
					if (canCombine)
                    {
						                    
						buildBehavior.instance.AddNodeToCombo(newBehaveNode, emptyNode);
						// Only nodes created for this drop run TriggerDropStart and
						// PostCreationArrowBuild.
						if (needsReady)
						{
                            newBehaveNode.TriggerDropStart();
							buildBehavior.instance.PostCreationArrowBuild (newBehaveNode);
						}
					}
				}
				#endregion
				//! ========================================= //
				//! BEHAVIOR NODE DROP - NON COMBO EDITING //
				//! ========================================= //
				#region Non-Combo Editing
				// Case 1: CLONE case - node drop onto TrashCan, another object, non dragging an arrow
				else if (MyDropMe.currentType == DragMe.OBJ_TYPE.CLONE)
				{
					// Dropping a placed node's copy on the trash can deletes the original and
					// sends a trash event.
					if (tag == "TrashCan")
					{
						// The sound plays only when a sound manager exists.
						if (sfxManager.instance != null)
							sfxManager.instance.soundList[17].Play();
						
						buildBehavior.instance.deleteObject(MyDropMe.myFatherObj);
						SwrveManager.Instance.SendEvent("Behavior Builder|Trash|Trash");
						Destroy(myDroppedObject);
					}
					else
					{
						
                        // Combining two placed nodes needs a different target; the original must
                        // not be an else, and this node must be neither an else nor part of a
                        // combo.
                        if (gameObject != myDroppedObject.GetComponent<DragMe>().myFatherObj && !myDroppedObject.GetComponent<DragMe>().myFatherObj.GetComponent<BehaviorNode>().isElse && !GetComponent<BehaviorNode>().isPartOfCombo && !GetComponent<BehaviorNode>().isElse)
						{	
                            if (BehaviorNode.CanCombine(GetComponent<BehaviorNode>(), fatherObject.GetComponent<BehaviorNode>())) {
							    buildBehavior.instance.BehaviorNodeCombine(GetComponent<BehaviorNode>(), fatherObject.GetComponent<BehaviorNode>());
                            } else {
                                // When the two cannot combine, both are released with UnholdNode.
                                fatherObject.GetComponent<BehaviorNode>().UnholdNode();
                                GetComponent<BehaviorNode>().UnholdNode();
                            }
						}

						else
						{
                            // In the other cases the original, if it has a BehaviorNode, and this
                            // node are both released.
                            if (myDroppedObject.GetComponent<DragMe>().myFatherObj.GetComponent<BehaviorNode>() != null) {
                                myDroppedObject.GetComponent<DragMe>().myFatherObj.GetComponent<BehaviorNode>().UnholdNode();
                            }
                            GetComponent<BehaviorNode>().UnholdNode();
						}
						Destroy(myDroppedObject);
					}
				}
				// Case 2: BASE DRAGME - Node drop onto existing node to form combo (not onto TrashCan, nor another arrow)
				else if (MyDropMe.currentType == DragMe.OBJ_TYPE.MASTER && GetComponent<ElseNode>() == null && GetComponent<BehaviorNode>() != null
					&& !GetComponent<BehaviorNode>().isPartOfCombo)
				{
					// A refused combine still goes ahead when both sides are voice triggers, so
					// two voice triggers merge even though CanCombine says no.
					if (BehaviorNode.CanCombine(GetComponent<BehaviorNode>(), currentTag))
					{
						buildBehavior.instance.BehaviorNodeCombine(GetComponent<BehaviorNode>(), currentTag);
					}
					else if (GetComponent<BehaviorNode>().NodeType == BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger && currentTag == "VoiceTrigger")
					{
						buildBehavior.instance.BehaviorNodeCombine(GetComponent<BehaviorNode>(), currentTag);
					}
				}
				#endregion
			}
            else if (DragMe.m_DraggingIcon.GetComponent<DragDrop>())
            {
                // An arrow drop connects the arrow to this node, unless the node is part of a
                // combo or this is an else slot.
                DragDrop arrowItem = DragMe.m_DraggingIcon.GetComponent<DragDrop>();
                ArrowHelper theArrow = arrowItem.arrow;
                BehaviorNode theBeh = GetComponent<BehaviorNode>();
				if (theBeh && !theBeh.isPartOfCombo && GetComponent<ElseNode>() == null)
				{
	                buildBehavior.instance.SetNewConnection(theArrow, theBeh, true);
					if (sfxManager.instance != null)
						sfxManager.instance.soundList[14].Play();
				}
            }

            // Clearing here keeps a later drop from acting on an icon that is no longer being
            // dragged.
            myDroppedObject = null;
		}
		
		if(!receivingImage)
			return;
	}

	#endregion

	#region IPointerEnterHandler implementation

	public void OnPointerEnter(PointerEventData data)
	{
        // If Dragging with Piece AND dragging across an Arrow, ignore ...
        if (data.pointerEnter.name.Contains("Arrow")) {
            // Over an arrow, only a MASTER icon counts; clones, arrow icons and no drag at all
            // return before anything is recorded.
            if (DragMe.m_DraggingIcon == null || DragMe.m_DraggingIcon.GetComponent<DragMe>() == null ||
                DragMe.m_DraggingIcon.GetComponent<DragMe>().currentType != DragMe.OBJ_TYPE.MASTER) {
                return;
            }
        }

        if (DragMe.m_DraggingIcon)
        {
            // The icon is recorded on enter because OnDrop reads myDroppedObject, not the drop
            // event.
            myDroppedObject = DragMe.m_DraggingIcon;
        }

        // Conflict Checking ...
        if (DragMe.m_DraggingIcon != null)
        {
            DragMe dragMe = DragMe.m_DraggingIcon.GetComponent<DragMe>();
            BehaviorNode myNode = GetComponent<BehaviorNode>();

            // Empty (combo) node will always have combo prop
            ComboEmptyTarget emptyNode = GetComponent<ComboEmptyTarget>();
            if (dragMe != null && emptyNode != null)
            {
                // Replace property with parent's property since empty node doesn't have one
                myNode = emptyNode.parentNode;
                // An empty combo refuses a MeccabrainTrigger, whether dragged by tag or from a node.
                if (emptyNode.parentNode.firstNode == null && emptyNode.parentNode.secondNode == null) {
                    if (dragMe.m_Tag == "MeccabrainTrigger" ||
                        (dragMe.myFatherObj != null && dragMe.myFatherObj.GetComponent<TriggerMeccaBrain>() != null)) {
                        m_isConflicted = true;
                    }
                } else {
                    // With one side of the combo filled, the slot conflicts when the dragged item
                    // cannot combine with the node already there.
                    m_isConflicted = !BehaviorNode.CanCombine(emptyNode.otherNode, dragMe);
                }

                // Here both the icon and the combo parent are tinted even without a conflict,
                // which sets them back to white.
                dragMe.SetConflicted(m_isConflicted);
                myNode.SetConflicted(m_isConflicted);
            }
            else if (dragMe != null && myNode != null)
            {
                // On a plain node, combo nodes and a voice trigger dropped on a voice trigger
                // never count as conflicts, matching the extra VoiceTrigger rule in OnDrop.
                m_isConflicted = !BehaviorNode.CanCombine(myNode, dragMe);
                if (myNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.ComboNode)
                {
                    m_isConflicted = false;
                }
                if (myNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger && dragMe.m_Tag == "VoiceTrigger")
                {
                    m_isConflicted = false;
                }
                
                // Only a conflict is tinted here; clearing it is left to OnPointerExit.
                if (m_isConflicted)
                { 
                    dragMe.SetConflicted(m_isConflicted);
                    myNode.SetConflicted(m_isConflicted);
                }
            }
            
        }

        // Targets without a container image neither hide it nor raise hasDrop.
        if (containerImage == null)
            return;
        if (DragMe.m_DraggingIcon != null)
        {
            containerImage.enabled = false;
            hasDrop = true;
        }
	}
	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit(PointerEventData data)
	{

        // Tints are reset only if this target set a conflict; for an empty combo slot the reset
        // goes to its parent combo node, matching how OnPointerEnter tinted it.
        if (m_isConflicted)
        {
            m_isConflicted = false;

            if (DragMe.m_DraggingIcon != null && DragMe.m_DraggingIcon.GetComponent<DragMe>() != null)
            {
                DragMe.m_DraggingIcon.GetComponent<DragMe>().SetConflicted(m_isConflicted);
            }

            ComboEmptyTarget emptyNode = GetComponent<ComboEmptyTarget>();
            if (emptyNode == null)
            {
                GetComponent<BehaviorNode>().SetConflicted(m_isConflicted);
            }
            else {
                emptyNode.parentNode.SetConflicted(m_isConflicted);
            }
        }

		// The trash can shows its container image again in its normal color.
		if(tag == "TrashCan")
		{
			containerImage.enabled = true;
			if (containerImage == null)
				return;
			containerImage.color = normalColor;
		}
		// hasDrop is cleared on every exit, even from targets that never set it.
		hasDrop = false;
	}

	#endregion

     

}
