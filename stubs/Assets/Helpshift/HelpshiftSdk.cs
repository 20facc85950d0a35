// Stand-in for the Helpshift support SDK: prints the help it would show.
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		static HelpshiftSdk s_instance;

		public static HelpshiftSdk getInstance()
		{
			if (s_instance == null)
			{
				s_instance = new HelpshiftSdk();
			}
			return s_instance;
		}

		public void showFAQs()
		{
			Debug.Log("[help] FAQs");
		}

		public void showFAQSection(string sectionPublishId)
		{
			Debug.Log("[help] FAQ section " + sectionPublishId);
		}

		public void showSingleFAQ(string questionPublishId)
		{
			Debug.Log("[help] FAQ " + questionPublishId);
		}
	}
}
