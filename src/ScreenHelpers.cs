/// <summary>
/// The help state of each screen, saved to helper.hlp by ControllerData through JsonUtility:
/// *Help is the index of the help page reached, *Saw whether that screen's help has started.
/// </summary>
[System.Serializable]
public class ScreenHelpers
{
	public int ScanHelp;
	public bool ScanSaw;
	public int AnimHelp;
	public bool AnimSaw;
	public int LoadHelp;
	public bool LoadSaw;
	public int SlidHelp;
	public bool SlidSaw;
	public int MocaHelp;
	public bool MocaSaw;
	public int BbldHelp;
	public bool BbldSaw;
	public int DecisionsMenuHelp;
	public bool DecisionsMenuSaw;
	public int TimeTriggersMenuHelp;
	public bool TimeTriggersMenuSaw;
	public int OutputMenuHelp;
	public bool OutputMenuSaw;
}
