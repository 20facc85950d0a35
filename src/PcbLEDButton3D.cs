using MeccaBrain;
using UnityEngine;
/// <summary>
/// Component class for the 3D buttons that control how the light is displayed in the LightsMode panel.
/// Derived from LightButton3D because it is basically another version of that control with different
/// option values.
/// </summary>
public class PcbLEDButton3D : LightButton3D
{
	/// <summary>
	/// The table of color values to be used when this button is turned on (by position in the broads.)
	/// </summary>
	public static readonly Color[] colorTable = new Color[] { 
		new Color( 0.0f, 0.0f, 1.0f ),
		new Color( 1.0f, 0.0f, 0.0f ),
		new Color( 0.0f, 1.0f, 0.0f ),
		new Color( 1.0f, 1.0f, 0.0f ) };
    /// <summary>
    /// On/off boolean value for the state of this button's boolean setting.
    /// </summary>
    public bool on;

    /// <summary>
    /// Gets the color values for initialization or reacting to a new frame value.
    /// </summary>
    /// <returns>The matching color.</returns>
    /// <param name="on">If set to <c>true</c> the match color is returned, otherwise black is returned.</param>
    /// <param name="slot">Position in the eftable for this button.</param>
    public static Color GetColor(bool on, int slot)
    {
        // Slot must be 0 to 3 to index the table; other values throw even when on is false only if
        // on is true.
        return on ? colorTable[slot] : Color.black;
    }

    /// <summary>
    /// Overrides the base by passing the color to set is down from the PCB level because we
    /// ignore the data stored in the ServoFrameEvent concept.
    /// </summary>
    protected override void OnClick()
	{
        // The toggle is recorded as module -1 at the current frame before the visible color is
        // updated.
        on = !on;
		SpecialFrameEvent fe = new SpecialFrameEvent();
		fe.on = on;
		// Module -1 is used here rather than this button's module, so RestoreState only matches
		// events for it if module is -1.
		timeline.InsertFrameEvent( fe, timeline.currentFrame, -1, slot );
		color = GetColor(on, slot);
	}
    public void switchLedMeccabrain_BB()
    {
        on = !on;
        SpecialFrameEvent fe = new SpecialFrameEvent();
        fe.on = on;
        timeline.InsertFrameEvent(fe, timeline.currentFrame, -1, slot);
        color = GetColor(on, slot);
    }

    /// <summary>
    /// Restores the 3D component state based on the FrameEvent.
    /// </summary>
    /// <param name="fe">Frame event.</param>
    public override void RestoreState(FrameEvent fe)
	{
		if (fe.module != module ||
			fe.slot != slot)
		{
			return;
		}

        SpecialFrameEvent sfe = fe as SpecialFrameEvent;
        if (sfe == null)
        {
            Debug.LogWarning("sent non MiscFrameEvent to RestoreState method");
            return;
        }

        // map the on/off value to the named color to use in this position
        on = sfe.on;
		// The stored on flag is synchronized too, so the next click toggles from the restored
		// state.
		color = GetColor( on, slot );
	}
}
