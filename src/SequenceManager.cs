using System;
using System.Collections.Generic;

/// <summary>
/// A cut-scene: the frames SimpleSequencer plays in order, and the shots they name.
/// </summary>
[Serializable]
public class SequenceManager
{
	public List<SequenceFrame> Sequence = new List<SequenceFrame>();
	public ShotManager shotDataAsset = new ShotManager();
}

/// <summary>
/// One frame of a sequence: the shot it sets up, how long it lasts in seconds, and the events fired
/// during it. With durationAutoDetect the frame ends when an event's audio or tween ends instead.
/// </summary>
[Serializable]
public class SequenceFrame
{
	public string frameName;
	public string shotName;
	public float duration;
	public bool durationAutoDetect;
	public List<SequenceEvent> events = new List<SequenceEvent>();
}
