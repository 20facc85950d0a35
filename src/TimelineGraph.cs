/*
 * Plots per-frame values for up to eight modules with four slots each as curves across the screen
 * rectangle of this UI element, plus an optional sound waveform curve, drawn with Vectrosity.
 * Start must run first: it measures the element's world-space bounds and depth, which every point
 * mapping later uses. AddPlot and RestoreDataPoints fill the shared dataPoints grid and redraw
 * curves from it, while DrawSound builds a separate curve straight from audio samples. Module
 * curves are built and updated only while linesActive is set, and Update keeps that flag matched
 * to whether the control is interactable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class TimelineGraph : Selectable {
    public Camera uiCamera;
    private RectTransform rectTrans;

    private VectorLine soundLine;

    /// <summary>
    /// One curve per module (first index) and slot (second index); an entry stays null until that
    /// pair has at least one point to draw.
    /// </summary>
    private VectorLine[,] lines = new VectorLine[8, 4];
    /// <summary>
    /// Indexed by frame, module and slot; the 600 frames set the horizontal scale, so a point at
    /// frame f is placed at f/600 of the width.
    /// </summary>
    private DataPoint[, , ] dataPoints = new DataPoint[600, 8, 4];
    private Vector3[] worldCorners = new Vector3[4];
    private static int DEFAULT_SAMPLES_PER_SECOND = 10;
    /// <summary>
    /// World-space bounding rectangle of this element, filled in Start; every point is mapped into
    /// it with Rect.NormalizedToPoint.
    /// </summary>
    private Rect corners;

    private VectorLine diag;
    private float zDepth;

    /// <summary>
    /// Gates DrawLine: while false, stored points are kept but no module curve is built or updated.
    /// </summary>
    private bool linesActive = false;

    protected override void OnEnable()
    {
        // Lines are switched on before the base call; Update turns them off again on the next
        // frame if the control is not interactable.
        ActivateLines(true);
        base.OnEnable();
    }

    private void ActivateLines(bool _active)
    {
        foreach (var line in lines)
        {
            if (line != null)
                line.active = _active;
        }
        if (soundLine != null)
            soundLine.active = _active;
        linesActive = _active;
    }

    protected override void OnDisable()
    {
        ActivateLines(false);
        base.OnDisable();
    }

    // Use this for initialization
    protected override void Start()
    {
        if (uiCamera == null)
        {
            uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        }
        rectTrans = transform as RectTransform;
        // The corners are in world space, so the min/max loop below gives an axis-aligned box
        // whichever corner comes first; the z of the first corner is reused as the depth of every
        // plotted point.
        rectTrans.GetWorldCorners(worldCorners);

        var topRight = new Vector2(float.MinValue, float.MinValue);
        var bottomLeft = new Vector2(float.MaxValue, float.MaxValue);
        zDepth = worldCorners[0].z;

        for (var i = 0; i < worldCorners.Length; i++)
        {
            topRight.x = Mathf.Max(worldCorners[i].x, topRight.x);
            topRight.y = Mathf.Max(worldCorners[i].y, topRight.y);

            bottomLeft.x = Mathf.Min(worldCorners[i].x, bottomLeft.x);
            bottomLeft.y = Mathf.Min(worldCorners[i].y, bottomLeft.y);
        }
        corners = new Rect();
        corners.min = bottomLeft;
        corners.max = topRight;

        Vectrosity.VectorLine.SetCamera3D(uiCamera);

        base.Start();
    }

    public void AddPlot(FrameEvent evt, int frame, int module, int slot)
    {
        if (module < 0)
            return;
        // Overwrites any earlier point at this frame, module and slot, then rebuilds only the
        // curve for that pair.
        this.dataPoints[frame, module, slot] = evt.GetDataPoint();
        DrawLine(module, slot);
    }

    /// <summary>
    /// Replaces every stored point with those of the given frames (a cleared or newly loaded
    /// animation) and rebuilds the lines; a module and slot with no points is left without a line.
    /// </summary>
    public void RestoreDataPoints(KeyFrame[] keyframes)
    {
        Array.Clear(this.dataPoints, 0, this.dataPoints.Length);

        // Keyframes past the 600th are ignored; null keyframes and null events leave their cells
        // cleared.
        int totalFrames = Math.Min(keyframes.Length, this.dataPoints.GetLength(0));
        for (var frame = 0; frame < totalFrames; frame++)
        {
            KeyFrame keyFrame = keyframes[frame];
            if (keyFrame == null)
                continue;

            for (var module = 0; module < keyFrame.frameEvents.Length; module++)
            {
                for (var slot = 0; slot < keyFrame.frameEvents[module].Length; slot++)
                {
                    FrameEvent evt = keyFrame.frameEvents[module][slot];
                    if (evt != null)
                        this.dataPoints[frame, module, slot] = evt.GetDataPoint();
                }
            }
        }

        for (var module = 0; module < lines.GetLength(0); module++)
        {
            for (var slot = 0; slot < lines.GetLength(1); slot++)
            {
                // Destroying first makes DrawLine create each curve afresh; if linesActive is
                // false no curve is rebuilt until a later DrawLine call for that pair.
                if (lines[module, slot] != null)
                    VectorLine.Destroy(ref lines[module, slot]);
                DrawLine(module, slot);
            }
        }
    }

    private void DrawLine(int module, int slot)
    {
        if (linesActive)
        {
            List<Vector3> pts = new List<Vector3>();

            int totalFrames = this.dataPoints.GetLength(0);

            for (var frame = 0; frame < totalFrames; frame++)
            {
                DataPoint point = dataPoints[frame, module, slot];
                // Cells without a point or with a null value are skipped, so the curve joins the
                // neighbouring points directly across the gap.
                if (point == null || point.value == null)
                    continue;

                // Maps a value in -1..1 to 0..1 of the height; for example a point at frame 150
                // with value 0.5 becomes (0.25, 0.75), a quarter across and three quarters up.
                float value = (point.value.Value + 1f) / 2f;

                float prc = (float) frame / totalFrames;

                var p = new Vector2(prc, value);
                Vector3 p1 = Rect.NormalizedToPoint(corners, p);

                p1.z = zDepth;
                pts.Add(p1);

            }
            if (pts.Count == 0)
                return;

            VectorLine vl = lines[module, slot];
            if(vl == null)
            {
                vl = new VectorLine(string.Format("mod{0}_slot{1}", module, slot), pts, null, 1f);

                Color c = Color.white;
                c.a = 0.6f;
                vl.color = c;
            
                vl.Draw();
            
                lines[module, slot] = vl;
            }else
            {
                // An existing curve is reused: its point list is resized to the new count and
                // overwritten in place before redrawing.
                if(vl.points3.Count != pts.Count)
                    vl.Resize(pts.Count);
                for (var i = 0; i < vl.points3.Count; i++)
                {
                    vl.points3[i] = pts[i];
                }

                vl.Draw();
            }
        }
    }

    public void DrawSound(float[] samples, int freq)
    {
        DrawSound(samples, freq, DEFAULT_SAMPLES_PER_SECOND);
    }

    public void DrawSound(float[] samples, int freq, int samplesPerSecond)
    {
        if (buildBehavior.BehaviorIsRunning)
            return;

        // Step between sampled indices; with freq 44100 and the default 10 samples per second,
        // every 4410th sample is plotted.
        int factor = freq / samplesPerSecond;

        List<Vector3> pts = new List<Vector3>();
        for (var i = 0; i < samples.Length; i += factor)
        {
            float value = samples[i];

            // Samples that are exactly zero are skipped, so silent stretches produce no points.
            if (value == 0)
                continue;

            float normalizedValue = (value / 2) + 0.5f;

            // Horizontal position is a fraction of the sample array, so the waveform spans the
            // full width whatever the clip length, unlike module curves, which are scaled to 600
            // frames.
            float prc = (float) i / samples.Length;

            var p = new Vector2(prc, normalizedValue);
            Vector3 p1 = Rect.NormalizedToPoint(corners, p);
            p1.z = zDepth;
            pts.Add(p1);
        }

        if (pts.Count == 0)
            return;

        VectorLine vl = this.soundLine;
        if(vl == null)
        {
            vl = new VectorLine("Sound", pts, null, 1f);

            Color c = Color.red;
            c.a = 0.6f;
            // The sound curve is made active here directly; ActivateLines only toggles it once it
            // exists.
            vl.active = true;
            vl.color = c;
        
            vl.Draw();
        
            soundLine = vl;
        }else
        {
            if(vl.points3.Count != pts.Count)
                vl.Resize(pts.Count);
            for (var i = 0; i < vl.points3.Count; i++)
            {
                vl.points3[i] = pts[i];
            }

            vl.Draw();
        }


    }

    public void DestroySoundLine()
    {
        if (soundLine != null)
        {
            VectorLine.Destroy(ref this.soundLine);
        }
    }

    void Update()
    {
        // Checked every frame so curves show only while the control is interactable.
        if (this.IsInteractable() != linesActive)
        {
            this.ActivateLines(this.IsInteractable());
        }
    }
}
