using System;
using System.Collections.Generic;

/// <summary>
/// The shots a sequence's frames name by shotName.
/// </summary>
[Serializable]
public class ShotManager
{
	public List<ShotElement> Shots = new List<ShotElement>();
}

/// <summary>
/// A shot: where its cameras, actors and props start, by the names SimpleSequencer looks up in its
/// asset list.
/// </summary>
[Serializable]
public class ShotElement
{
	public string name;
	public List<CutsceneCamera> cameras = new List<CutsceneCamera>();
	public List<CutsceneActor> actors = new List<CutsceneActor>();
	public List<CutsceneActor> props = new List<CutsceneActor>();
}
