// The scan page, the load page and the debug console, with the references their code reads.
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
	static ScanManager ScanPage()
	{
		var scan = Add<ScanManager>(root, "ScanningPage", typeof(CanvasGroup), typeof(Animator));
		scan.BLE = ble;
		scan.largeSC = largeSC;
		scan.smallSC = smallSC;
		scan.modeButtons = pages.modeButtons;
		return scan;
	}

	static FileManager LoadPage()
	{
		var load = Add<FileManager>(root, "LoadPage", typeof(CanvasGroup), typeof(Animator));
		return load;
	}

	static void DebugPage()
	{
	}
}
