/*
 * Pairs a target slot index with its combo node and asks that node for the node linked at that
 * slot.
 */
using UnityEngine;




public class ComboEmptyTarget : MonoBehaviour {


	public int targetNode; 

	public ComboNode parentNode;



	public BehaviorNode otherNode { get { return parentNode.OtherNode (targetNode); } }


}
