// Stand-in for the I2 Localization kit's Localize component: when enabled, puts its term's text into the
// label on its object (an NGUI UILabel or a UI Text).
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term = string.Empty;

		void OnEnable()
		{
			string text = LocalizationManager.GetTermTranslation(Term);
			if (text.Length == 0)
			{
				return;
			}
			UILabel label = GetComponent<UILabel>();
			if (label != null)
			{
				label.text = text;
			}
			else if (GetComponent<Text>() != null)
			{
				GetComponent<Text>().text = text;
			}
		}
	}
}
