// The behaviour builder page, with the references its code reads.
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
	static BehaviorBuilderPage BehaviorPage()
	{
		var page = Add<BehaviorBuilderPage>(root, "BehaviorPage", typeof(CanvasGroup));
		return page;
	}
}
