/*
 * Base for 3D components tied to a timeline: RegisterTimeline stores the timeline, and subclasses
 * override RestoreState and GetFrameEvent.
 */
using UnityEngine;

public class Component3D : MonoBehaviour
{
    public ScriptControl SC;

    public int source;
    public int module;
    public int slot;
    
    protected TimelineManager timeline;

	public virtual void RestoreState(FrameEvent fe)
	{
	}

    public virtual void RegisterTimeline( TimelineManager tl )
	{
        timeline = tl;
    }

	public virtual FrameEvent GetFrameEvent(bool complete = false)
	{
		Debug.LogError("Should call the base GetFrameEvent method");
		return null;
	}
}
