/*
 * Identifies a component by module and slot; ComponentMap stores such addresses keyed by their
 * label.
 */
using System.Collections.Generic;

[System.Serializable]
public struct ComponentAddress {
    public int module;
    public int slot;

    public ComponentAddress (int module, int slot) {
        this.module = module;
        this.slot = slot;
    }

    public string Label {
        get {
            // Both parts are shown one-based, so module 0 and slot 2 give "1:3".
            return (module + 1).ToString () + ":" + (slot + 1).ToString ();
        }
    }
}

public class ComponentMap : Dictionary<string, ComponentAddress> {
}
