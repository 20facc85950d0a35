/*
 * Holds one linked behavior node as the else branch of parentNode. It parents that node under
 * itself and copies the parent's orphan state onto it. Its connection points come from
 * checkConection: slot 3 is the entry and slot 2 is the exit. UseCenterLocation moves the else
 * image between two anchors, and the node starts hidden until Activate is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElseNode : BehaviorNode {

	private Transform m_tr;
	private BehaviorNode m_bn;
	private checkConection m_cc;
    public BehaviorNode parentNode;

    [SerializeField]
    private Transform elseImage;

    [SerializeField]
    private Transform centerLoc;
    [SerializeField]
    private Transform adjacentLoc;

    private bool useCenterLocation = true;
    public bool UseCenterLocation
    {
        get
        {
            return useCenterLocation;
        }
        set
        {
            useCenterLocation = value;
            if (useCenterLocation)
            {
                ParentElseToLoc (centerLoc);
            }
            else
            {
                ParentElseToLoc (adjacentLoc);
            }
        }
    }

    void ParentElseToLoc (Transform loc)
    {
        // Setting the parent directly keeps the world position, so the next line snaps the image
        // onto the anchor.
        elseImage.transform.parent = loc;
        elseImage.transform.localPosition = Vector3.zero;
    }

	public BehaviorNode linkedNode
	{
		get {
			return m_bn;
		}
		set {
			SetLinkedNode (value);
		}
	}

    public checkConection connection
    {
        get
        {
            return m_cc;
        }
    }

    public ConnectionPoint[] conPoints
    {
        get
        {
            return m_cc.conPoints;
        }
    }

    public ConnectionPoint entryPoint
    {
        get
        {
            return m_cc.conPoints[3];
        }
    }

    public ConnectionPoint exitPoint
    {
        get
        {
            return m_cc.conPoints[2];
        }
    }

    /// <summary>
    /// Skips the base setup and starts hidden, and m_cc must be fetched here before conPoints,
    /// entryPoint or exitPoint can be read.
    /// </summary>
    protected override void InitializeNode()
    {
        m_tr = transform;
        gameObject.SetActive (false);
        m_cc = GetComponent<checkConection> ();
    }

	/// <summary>
	/// Left empty so this node gets no hold listener.
	/// </summary>
	protected override void SetUpHoldListener() { }

    public void SetLinkedNode (BehaviorNode link)
    {
        // Null only clears the reference; the node currently linked is not destroyed.
        if (link == null)
        {
            EmptyLinkedNode ();
            return;
        }
        // A new link replaces the old one, and the old node's GameObject is destroyed.
        if (m_bn != null)
        {
            Destroy (m_bn.gameObject);
        }
        m_bn = link;
        link.isElse = true;
        RectTransform rt = m_bn.GetComponent<RectTransform>();
        rt.SetParent(m_tr, false);
        rt.localPosition = Vector3.zero; //position the child node at the component transform of the node
        // parentNode must be assigned before linking, since its orphan state is read here.
        link.SetOrphan (parentNode.isOrphan);
    }

    public void Activate ()
    {
        gameObject.SetActive (true);
    }

    public void Deactivate ()
    {
        gameObject.SetActive (false);
    }

    public void EmptyLinkedNode ()
    {
        m_bn = null;
    }

	public static ElseNode Factory ()
	{
		GameObject bn = Resources.Load("BB_Nodes/ElseNode", typeof(GameObject)) as GameObject;
		GameObject prefab = GameObject.Instantiate (bn) as GameObject;
        return prefab.GetComponent <ElseNode> ();
	}
}
