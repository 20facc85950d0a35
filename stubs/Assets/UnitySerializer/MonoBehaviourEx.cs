// Stand-in for the UnitySerializer kit's MonoBehaviourEx: the kit's base for scripts; the callers use
// nothing of its own.
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour
{
}
