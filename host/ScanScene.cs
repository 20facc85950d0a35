// The scan page, the load page and the debug console, with the references their code reads.
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
	static ScanManager ScanPage()
	{
		var scan = Add<ScanManager>(root, "ScanningPage", typeof(CanvasGroup), typeof(Animator));
		var go = scan.gameObject;
		scan.BLE = ble;
		scan.largeSC = largeSC;
		scan.smallSC = smallSC;
		scan.modeButtons = pages.modeButtons;
		scan.panelAnimator = go.GetComponent<Animator>();
		scan.scanButton = Add<ScanButton>(go, "ScanButton");
		scan.scanButton.button = Button(go, "ScanButton", "Scan");
		scan.scanButton.button.gameObject.AddComponent<ScanButton>();
		Object.DestroyImmediate(scan.scanButton.gameObject);
		scan.scanButton = scan.scanButton.button.GetComponent<ScanButton>();
		scan.scanButton.button = scan.scanButton.GetComponent<Button>();
		return scan;
	}
}
