/*
 * Extends the timeline with two trim sliders that bound a frame window, a record mode, and an
 * export of only the trimmed frames. Awake sets up both trims and wires their handlers. The trim
 * handlers keep minTrim below maxTrim and pull the playhead slider back inside the window. Record
 * switches the mode and sprite, locks the trims, and forwards the state to playPause, the record
 * button and the playhead. When the playhead finishes, PlayheadCleanup ends recording.
 */
using UnityEngine;
using UnityEngine.UI;

public class MocapTimeline : TimelineManager
{
    protected override void Awake()
    {
        base.Awake();

        // Whole numbers let both trim values be cast straight to frame indexes in PlayPause and
        // GetAnimationData.
        maxTrim.maxValue = 599f;
        maxTrim.wholeNumbers = true;
        maxTrim.onValueChanged.AddListener(MaxSliderChanged);

        minTrim.maxValue = 599f;
        minTrim.wholeNumbers = true;
        minTrim.onValueChanged.AddListener(MinSliderChanged);
    }

    public void ExtendAnimation(int frameNum)
    {
        AnimationLength = frameNum;
        Modified = true;
    }

    public Slider minTrim;
    public Slider maxTrim;
    public RecordStopButton recordButton;
    /// <summary>
    /// Playback is stopped first, and the trims are locked while recording so the window cannot
    /// move under a running recording.
    /// </summary>
    public void Record(bool record)
    {
        playPause.Stop();

        if (record)
        {
            this.mode = MODE.RECORD;
            scrubber.sprite = scrubberRecord;

            minTrim.interactable = false;
            maxTrim.interactable = false;
        }
        else
        {
            this.mode = MODE.STOP;
            scrubber.sprite = scrubberNormal;

            minTrim.interactable = true;
            maxTrim.interactable = true;
        }

        playPause.Record(record);
        recordButton.Record(record);
        this.StartPlayhead(record);
    }

    public override void PlayPause(bool playing)
    {
        if (playing)
		{
            // Playback restarts at minTrim when the frame is at or past the length or maxTrim, or
            // before minTrim: with trims 10..50, frame 50 restarts at 10.
            if (this.currentFrame >= this.AnimationLength || this.currentFrame >= maxTrim.value || this.currentFrame < minTrim.value)
			{
                this.currentFrame = (int)minTrim.value;
			}
		}

        base.PlayPause(playing); 
    }

    protected override void PlayheadCleanup()
    {
        base.PlayheadCleanup();
        // Ending the playhead also leaves record mode, which re-enables the trims and restores the
        // normal scrubber sprite.
        Record(false);
    }

    protected override void OnSliderChanged(float fFrame)
    {
        // A scrub outside the trim window stops the playhead and clamps the slider to the nearer
        // trim, instead of passing the frame to the base handler.
        if (fFrame > maxTrim.value)
        {
            this.running = false;
            slider.value = maxTrim.value;
        }
        else if (fFrame < minTrim.value)
        {
            this.running = false;
            slider.value = minTrim.value;
        }
        else
            base.OnSliderChanged(fFrame);
    }

    private void MinSliderChanged(float val)
    {
        // Keeps min one frame below max: with max 40, dragging min to 45 sets it to 39, which
        // re-enters this handler and clamps the playhead.
        if (val >= maxTrim.value)
        {
            minTrim.value = maxTrim.value - 1;
        }
        else
        {
            if (slider.value < val)
            {
                slider.value = val;
            }
        }
    }

    private void MaxSliderChanged(float val)
    {
        if (minTrim.value >= val)
        {
            // Moving max onto or below min pushes min down to one frame below the new max.
            minTrim.value = val - 1;
        }
        if (slider.value > val)
        {
            slider.value = val;
        }
    }

    public override AnimationData GetAnimationData()
    {
        var res = base.GetAnimationData();
        // With trims 10..20, frames 10 to 20 land at indexes 0 to 10, and the rest of the
        // MAX_FRAMES-long result keeps default values.
        var anims = res.keyframes.Slice((int)minTrim.value, (int)maxTrim.value, MAX_FRAMES);
        res.keyframes = anims;
        return res;
    }
}
