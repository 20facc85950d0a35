/*
 * Panel with empty Start and Update methods; all its behavior comes from PanelWrapper.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeccaListManager : PanelWrapper
{
	void Start()
    {
    }
	
	void Update()
    {
	
	}
}
