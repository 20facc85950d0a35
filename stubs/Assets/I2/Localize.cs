// Stand-in for the I2 Localization kit's Localize component: its callers only switch it off; no caller gives
// it a term, so it has no text of its own to put into its label.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
	}
}
