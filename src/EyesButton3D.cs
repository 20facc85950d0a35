/*
 * Eye LED button that opens a color picker prefilled with its last known LED state, and writes the
 * picked color into the timeline at the current frame under its own module and slot.
 */
using UnityEngine;

public class EyesButton3D : LightButton3D
{
    public int secondModule;
    public int secondSlot;
    LEDFrameEvent current = new LEDFrameEvent();
    public LEDColorPicker ledColorPicker;
	
    public EyesButton3D()
	{
	}

    protected override void OnClick()
	{
		ledColorPicker.Restore( current );
        ledColorPicker.dialogSuccess.AddListener(this.PickerResult);
        ledColorPicker.Show( true);
    }

    public void eyesOn()
    {
        ledColorPicker.Restore(current);
        ledColorPicker.dialogSuccess.AddListener(this.PickerResult);
        ledColorPicker.Show(true);
    }

	public override void RestoreState(FrameEvent fe)
	{
		if( fe.module != module || fe.slot != slot )
			return;
		
		LEDFrameEvent e = fe as LEDFrameEvent;
        if ( null == e)
		{
			Debug.LogWarning("sent non LEDFrameEvent to RestoreState method");
			return;
		}
        // current keeps the last applied state, so the next time the picker opens it starts from
        // that state.
        current.Update(e);
        
        color = e.color;
	}

    protected override void PickerResult(bool success, object result)
    {
        // A cancelled picker leaves current, color and the timeline unchanged.
        if (!success)
            return;

        LEDFrameEvent e = result as LEDFrameEvent;

        current.Update(e);
        color = e.color;

        LEDFrameEvent fe0 = new LEDFrameEvent();
        fe0.Update(e);

        timeline.InsertFrameEvent(e, timeline.currentFrame, module, slot);
    }
}
