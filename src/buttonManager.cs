/*
 * Public handlers that ask the PageManagerSingleton instance to open a page; loadPrevPage reopens
 * whichever page the singleton's PrevPage holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class buttonManager : MonoBehaviour {

	public void loadPageFileAnims()
	{
		PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD);
	}

	public void loadRecordedVoice()
	{
	}

	public void loadBehaviorSaved()
	{
		
	}

	public void loadBehaviorBuilderPage()
	{
		print ("load bb page");
		PageManagerSingleton.Instance.OpenPage (PageManagerSingleton.PAGE.BEHAVIOR);
	}

	public void loadPrevPage()
	{
		print ("load prev page");
		PageManagerSingleton.Instance.OpenPage (PageManagerSingleton.Instance.PrevPage);
	}
}
