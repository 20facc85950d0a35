/*
 * Forwards named events and purchases to the SDK on SwrveComponent. The Instance getter lazily
 * attaches this manager to a scene object named "SwrvePrefab"; once it starts, it installs a
 * message listener whose handlers do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwrveManager : MonoBehaviour
{
    // Manager will behave as a singleton
    private static SwrveManager _instance;

    // Accessor to retrieve the global instance of the manager
    public static SwrveManager Instance
    {
        get
        {
            // If SwrvePrefab is absent, or already carries a SwrveManager, _instance stays null,
            // so Instance returns null and the search repeats on the next access.
            if (_instance == null)
            {
                GameObject swrvePrefab = GameObject.Find ("SwrvePrefab");

                // If the Swrve object is active in the scene
                if (swrvePrefab != null && swrvePrefab.GetComponent<SwrveManager>() == null)
                { 
                    _instance = swrvePrefab.AddComponent<SwrveManager>();

                    // Retrieve the Swrve component
                    SwrveComponent swrveComponent = _instance.GetComponent<SwrveComponent>();
                }
            }

            return _instance;
        }
    }

	public void Initialize()
	{
	}

	private void Start()
	{
		// The listener accepts show and dismiss notifications and ignores them.
		SwrveComponent.Instance.SDK.GlobalMessageListener = new MessageListener();
	}

	private class MessageListener : Swrve.Messaging.ISwrveMessageListener
	{
		public void OnShow(Swrve.Messaging.SwrveMessageFormat format)
		{
		}

		public void OnShowing(Swrve.Messaging.SwrveMessageFormat format)
		{
		}

		public void OnDismiss(Swrve.Messaging.SwrveMessageFormat format)
		{
		}
	}

    public void SendUserUpdate(string message)
    {
    }

	/// <summary>
	/// Pipes become dots, so "menu|open" is sent as "menu.open"; the whole string goes in as the
	/// category, so no further dots are added.
	/// </summary>
	public void SendEvent(string message)
	{
		SendEventHelper(message.Replace('|', '.'));
	}

	public void SendEvent(string message, Dictionary<string, string> payload)
	{
		SendEventHelper(message.Replace('|', '.'), string.Empty, string.Empty, payload);
	}

    public void SendEventHelper(string category = "", string subCategory = "", string eventName = "", Dictionary<string, string> payload = null)
    {
		// Dots join only non-empty neighbours: ("a", "b", "c") gives "a.b.c", but ("a", "", "c")
		// gives "ac" with no separator.
		if(category != string.Empty && subCategory != string.Empty)
		{
        	category += ".";
		}
		
		if(subCategory != string.Empty && eventName != string.Empty)
		{
			subCategory += ".";
		}

        SwrveComponent.Instance.SDK.NamedEvent(category + subCategory + eventName, payload);
    }

    public void PurchasedEvent(string item, string currency, int cost, int quantity)
    {
        SwrveComponent.Instance.SDK.Purchase(item, currency, cost, quantity);
    }
}
