/*
 * A scan-list button that keeps a found device's configuration and shows its name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectButton : ScanButton {
    public string meccaName;
    public PelrolixConfig pelrolix;

    public Text connectLabel;
    public Text meccaLabel;
    public void SetData (PelrolixConfig noid) {
        // A null config leaves the previous data and label unchanged.
        if (noid == null)
            return;
        
        this.meccaName = noid.name;
        this.pelrolix = noid;

        meccaLabel.text = meccaName;
    }
}
