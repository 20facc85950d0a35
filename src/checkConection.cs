using UnityEngine;
using System.Collections.Generic;

public class checkConection : MonoBehaviour {

	public GameObject parentPoint;

	private List<BehaviorNode> m_nodesConnected = new List<BehaviorNode>();

	private List<ArrowHelper> m_arrowLines = new List<ArrowHelper>();

	/// <summary>
	/// Start sets each point's index to its array slot, and slot 1 is always read as the else
	/// branch.
	/// </summary>
	public ConnectionPoint[] conPoints = new ConnectionPoint[4];


	private int m_chosenIndex = 2; // 2 is the default if else

	public bool existArrow
	{
		get
		{
			return m_arrowLines .Count >0;
		}
	}

	/// <summary>
	/// Null when the chosen point has no arrow, or its arrow is active but unconnected.
	/// </summary>
	public BehaviorNode objectConnected
	{
		get
		{
			ArrowHelper arrowHelper = conPoints[m_chosenIndex].outArrow;

			if(arrowHelper == null || (arrowHelper.connectedNode == null && arrowHelper.gameObject.activeSelf)) 
			{
				return null;
			}
			return arrowHelper.connectedNode;
		}
	}

	public ArrowHelper mainArrow
	{
		get
		{
			ArrowHelper arrowHelper = conPoints[m_chosenIndex].outArrow;
			return arrowHelper;
		}
	}

	public BehaviorNode elseConnected
	{
		get
		{
			// Reads slot 1 whatever m_chosenIndex is.
			ArrowHelper arrowHelper = conPoints[1].outArrow;
			
			if(arrowHelper == null || (arrowHelper.connectedNode == null && arrowHelper.gameObject.activeSelf && arrowHelper.isElse)) 
			{
				return null;
			}
			return arrowHelper.connectedNode;
		}
	}
	
	//more global approach
	public ConnectionPoint chosenConnection
	{
		get
		{
			return conPoints[m_chosenIndex];
		}
	}

	public ArrowHelper elseArrow
	{
		get
		{
			// Gives the slot 1 arrow only while that point is flagged isElse.
			if(conPoints[1].isElse) return conPoints[1].outArrow;
			
			return null;
		}
	}
		
	void Start () {

		// Every slot must be assigned before Start, or setting the index throws.
		for (int i = 0; i < conPoints.Length; ++i) {
			conPoints [i].index = i;
		}
		
	}

	/// <summary>
	/// startIndex defaults to 2, the same slot m_chosenIndex starts on.
	/// </summary>
	public void AddConnectionNode(ConnectionPoint cp, BehaviorNode bn, int index, int startIndex = 2)
	{
		m_nodesConnected.Add(bn);
		cp.outArrow.SetConnectedNode(startIndex, bn, index );
		if(!m_arrowLines.Contains(cp.outArrow)) m_arrowLines.Add(cp.outArrow);
	}
	
	public void AddConnectionNode(ConnectionPoint cp, BehaviorNode bn, int startIndex, int endIndex, List<Vector3> path)
	{
		m_nodesConnected.Add(bn);
		cp.outArrow.SetConnectedNode(startIndex, bn, endIndex, path );
		if(!m_arrowLines.Contains(cp.outArrow)) m_arrowLines.Add(cp.outArrow);
	}
	
	
	/// <summary>
	/// This method will disable the node object 
	/// in the arrow component
	/// 
	/// USE WITH CAUTION
	/// </summary>
	/// <param name="connectionIndex">Connection index.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void EnableArrow(int connectionIndex, bool enable )
	{
		ArrowHelper arrow = conPoints [connectionIndex].outArrow;
		
		if (arrow == null)
			return;

		// Only disabling drops the connected node; enabling just calls SetEnabled and restores no
		// link.
		if(!enable)
		{
			arrow.RemoveConnectedNode();
		}
		
		arrow.SetEnabled(enable);
	}

	/// <summary>
	/// This function will return the index of the selected node
	///  -1 is returned if no node was found 
	/// </summary>
	public int GetNodeIndex( BehaviorNode bn)
	{
		// The first matching slot wins; a null bn matches any slot whose arrow has no node.
		int index = -1;

		for(int i = 0; i < conPoints.Length; ++i)
		{
			ArrowHelper ah = conPoints[i].outArrow;

			if(ah != null && bn == ah.connectedNode )
			{
				index = i;
				break;
			}
		}

		return index;
	}

	//sets the selected child
	public void SetSelectedNode( int index)
	{
		// Out-of-range values, including the -1 from GetNodeIndex, leave m_chosenIndex unchanged.
		if( conPoints.Length > index && index > -1)
		{
			m_chosenIndex = index;
		}
		else
		{
			print ("ERROR: Node index out of range");
		}
	}


	public bool HasNodeAtIndex( int index)
	{
		// The bounds check runs before conPoints is indexed.
		if (conPoints.Length > index && index > -1 && conPoints [index].isOutput && conPoints [index].outArrow.connectedNode != null) {
			return true;
		}

		return false;
	}

	//sets the selected child using a rethread of type
	//BehaviorNode
	public void SetSelectedNode( BehaviorNode bn)
	{
		// An unknown node gives -1, which is logged and ignored.
		SetSelectedNode(GetNodeIndex(bn));
	}

	public void RemoveNode(ArrowHelper ah)
	{

		//if the arro was connection to a node remove it
		if (ah.connectedNode != null) {
			m_nodesConnected.Remove (ah.connectedNode);

			//if the node to be removed is an else
			if(ah.isElse)
			{
				// An else arrow that loses its node is left with elseActive set.
				ah.elseActive = true;
			}
		}

		ah.RemoveConnectedNode ();
		m_arrowLines.Remove(ah);

	}
	
	public void RemoveNode( BehaviorNode bn)
	{
		// Searches the whole child hierarchy, not just conPoints, and clears every arrow pointing
		// at bn.
		ArrowHelper[] arrows = GetComponentsInChildren<ArrowHelper>();

		//find the right node and remove it
		foreach( ArrowHelper ah in arrows)
		{
			if( ah.connectedNode == bn)
			{
				RemoveNode( ah );
			}
		}
	}
	
	
	//Destroys all of the node connections if the opened node is a root
	public void DestroyConnections()
	{

		// GetComponentsInChildren skips inactive objects by default, so arrows on them keep their
		// nodes.
		ArrowHelper[] arrows = GetComponentsInChildren<ArrowHelper>();
		
		foreach(ArrowHelper ah in arrows)
		{
			RemoveNode(ah);
		}
		
	}

}
