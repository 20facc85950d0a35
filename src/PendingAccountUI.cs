/*
 * Pending-account notice that fills in the days left and reports its closing through onClose.
 */
using UnityEngine;
using I2.Loc;

public class PendingAccountUI : ADisplayWindow {
	[SerializeField]
	private UILabel bodyLabel;

	public delegate void OnClose();
	public OnClose onClose;

	public override void Close(){
		// Restoring the localized template puts "<X>" back, so the next UpdateDays can replace it
		// again.
		bodyLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/PENDINGACCOUNT_BODY");
		if(onClose!=null){
			onClose();
		}
		base.Close();
	}

	public void UpdateDays(string daysTilExpiration){
		base.OpenParams();
		string bodyText = bodyLabel.text;
		bodyLabel.text = bodyText.Replace("<X>", daysTilExpiration);
	}
}
