// Stand-in for the Swrve analytics SDK: prints each event it is given and sends nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Swrve.Messaging;

public class SwrveSDK
{
	public ISwrveMessageListener GlobalMessageListener;

	public bool NamedEvent(string name, Dictionary<string, string> payload = null)
	{
		string text = name;
		if (payload != null && payload.Count > 0)
		{
			text += " {" + string.Join(", ", payload.Select(p => p.Key + "=" + p.Value)) + "}";
		}
		return Record(text);
	}

	public bool Purchase(string item, string currency, int cost, int quantity)
	{
		return Record("purchase " + quantity + " x " + item + " for " + cost + " " + currency);
	}

	bool Record(string text)
	{
		Debug.Log("[analytics] " + text);
		return true;
	}
}
