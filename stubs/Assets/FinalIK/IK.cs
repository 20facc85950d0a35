// Stand-in for the Final IK kit's IK solver component: callers only switch it on and off; solving the
// pose is the kit's animation work, which nothing here reads.
using UnityEngine;

namespace RootMotion.FinalIK
{
	public class IK : MonoBehaviour
	{
	}
}
