using UnityEngine;

/// <summary>
/// The behaviour builder's output panel; BehaviorBuilderPage shows it in OUTPUT mode and hides it
/// in the others.
/// </summary>
public class OutputMode : MonoBehaviour
{
}
