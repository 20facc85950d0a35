/*
 * The base for popup editors: Start gets a blocking panel from the page manager and marks the
 * behavior as modified, and OnDestroy destroys that panel.
 */
using UnityEngine;

public class NodeEditor: MonoBehaviour
{
	protected GameObject blockingPanel = null;

	protected virtual void Start()
	{
		blockingPanel = PageManagerSingleton.Instance.GetBlockingPanel(transform);
		buildBehavior.instance.Modified = true;
	}

	protected virtual void OnDestroy()
	{
		Destroy(blockingPanel);
	}
}
