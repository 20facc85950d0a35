// The animation builder page and its timeline, with the references their code reads.
using UnityEngine;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	static AnimationBuilderPage AnimationPage()
	{
		var page = Add<AnimationBuilderPage>(root, "AnimBuilder", typeof(CanvasGroup));
		timeline = Add<TimelineManager>(page.gameObject, "Timeline");
		timeline.SC = largeSC;
		timeline.slider = Add<Slider>(timeline.gameObject, "TimelineSlider");
		page.timeline = timeline;
		return page;
	}
}
