/*
 * Shows one robot module on the animation timeline and defines the serializable types that store
 * keyframes. BrainModule displays a localized module name, lets the user rename it with a long
 * press, and parents ModuleComponent objects. For each component it sets the module number and
 * slot it drives and routes its finger-down events to the timeline. ModuleDescriptor records a
 * module's name, position and component kinds. KeyFrame holds FrameEvent subclasses per module and
 * slot; each subclass merges a newer event through Update and turns itself into a DataPoint.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class BrainModule : MonoBehaviour
{
    /// <summary>
    /// Hidden in the Inspector; it must be set before the rename button is held, because
    /// RenameButtonHeld uses it.
    /// </summary>
    [HideInInspector]
    public RenameModuleDialog renameModuleDialog;
    public TriggerOnHoldButton renameButton;
    public Text label;

    private ModuleDescriptor module;
    private TimelineManager timeline;
    public List<ModuleComponent> components = new List<ModuleComponent>();

    /// <summary>
    /// Prefix used when a full name has no translation: only the prefix is translated and the rest
    /// of the name is kept.
    /// </summary>
    private static string moduleLabel = "Module";

    /// <summary>
    /// Reading returns the raw module name. Writing stores the name in the descriptor and shows a
    /// localized form, with HEAD taking the HELP_LABEL_HEAD entry in upper case.
    /// </summary>
    private string Label
    {
        get { return module.name; }
        set
        {
            module.name = value;
            string localized = ScriptLocalization.Get(value);
            if (value == "HEAD")
            {
                localized = ScriptLocalization.Get("HELP_LABEL_HEAD").ToUpper();
            }
            // An empty lookup result for a name starting with "Module" gives the translated
            // "Module" plus the suffix, so "Module2" shows as that translation followed by "2". If
            // the result is still empty, the raw name is shown.
            if (localized.Length <= 0 && value.StartsWith(moduleLabel))
            {
                localized = ScriptLocalization.Get(moduleLabel) + value.Substring(moduleLabel.Length);
            }
            label.text = localized.Length > 0 ? localized : value;
        }
    }

    private void Awake()
    {
        renameButton.buttonHeld.AddListener(RenameButtonHeld);
    }

    /// <summary>
    /// A cancelled rename leaves the name as it was; on success, result carries the new name
    /// string.
    /// </summary>
    private void RenameDialogSuccess(bool success, object result)
    {
        if (!success) return;
        Label = (string)result;
    }

    private void RenameButtonHeld()
    {
        renameModuleDialog.Default = Label;
        renameModuleDialog.dialogSuccess.AddListener(RenameDialogSuccess);
        renameModuleDialog.Show(true);
    }

    public void SetTimeline(TimelineManager tl)
    {
        timeline = tl;
    }

    /// <summary>
    /// SetModuleDescriptor and SetTimeline must run first, because this reads module.name and
    /// subscribes timeline.FingerDown. A null component is still added to the list.
    /// </summary>
    public void RegisterComponent(ModuleComponent component, int slot)
    {
        components.Add(component);
        if (component == null) return;

        component.slot = slot;
        // Checks run in order: "1" or "LEFT" maps to module 2, then "3" or "RIGHT" to module 0,
        // otherwise the descriptor's position is used. A name such as "MODULE 1 RIGHT" therefore
        // gets 2.
        if (module.name.Contains("1") || module.name.Contains("LEFT"))
        {
            component.module = 2;
        }
        else if (module.name.Contains("3") || module.name.Contains("RIGHT"))
        {
            component.module = 0;
        }
        else
        {
            component.module = module.position;
        }
        component.transform.SetParent(transform, false);
        component.timeline = timeline;
        component.fingerDownEvent.AddListener(timeline.FingerDown);
    }

    public ModuleDescriptor GetModuleDescriptor()
    {
        return module;
    }

    public void SetModuleDescriptor(ModuleDescriptor modDesc)
    {
        // ModuleDescriptor is a struct, so this stores a copy. Renames through Label change this
        // copy, and GetModuleDescriptor returns it.
        module = modDesc;
        Label = module.name;
    }
}

/// <summary>
/// Holds a Color's four channels as plain floats. Reading value builds a new Color each time;
/// writing copies the channels in.
/// </summary>
[System.Serializable]
public struct SColor
{
    private float r;
    private float g;
    private float b;
    private float a;

    public SColor(Color src)
    {
        r = src.r;
        g = src.g;
        b = src.b;
        a = src.a;
    }

    public Color value
    {
        get { return new Color(r, g, b, a); }
        set
        {
            r = value.r;
            g = value.g;
            b = value.b;
            a = value.a;
        }
    }
}

[System.Serializable]
public struct ModuleDescriptor
{
    public string name;
    public int position;
    public System.Collections.Generic.List<COMPONENT> components;

    public ModuleDescriptor(string _name, int _pos, System.Collections.Generic.List<COMPONENT> _components)
    {
        name = _name;
        position = _pos;
        components = _components;
    }

    /// <summary>
    /// Ignores name. Two descriptors match when their positions match and their component lists
    /// agree element by element, in the same order.
    /// </summary>
    public bool Equals(ModuleDescriptor other)
    {
        if (position != other.position) return false;
        if (components.Count != other.components.Count) return false;

        for (var i = 0; i < components.Count; i++)
        {
            if (components[i] != other.components[i]) return false;
        }

        return true;
    }

    public bool ContainsComponent()
    {
        for (int i = 0; i < components.Count; i++)
        {
            if (components[i] != COMPONENT.NONE) return true;
        }
        return false;
    }
}

/// <summary>
/// module and slot are left out of serialized data; only subclass fields are stored.
/// </summary>
[System.Serializable]
public class FrameEvent
{
    [System.NonSerialized]
    public int module;
    // Index used when there are more than one components in one module
    [System.NonSerialized]
    public int slot;

    public FrameEvent()
    {
    }

    /// <summary>
    /// Subclasses copy fields from newEvent and return false when it is another event type. The
    /// base version accepts anything and changes nothing.
    /// </summary>
    public virtual bool Update(FrameEvent newEvent)
    {
        return true;
    }

    /// <summary>
    /// The base class and SpecialFrameEvent, which does not override this, return null.
    /// </summary>
    public virtual DataPoint GetDataPoint()
    {
        return null;
    }
}

[System.Serializable]
public class RollerFrameEvent : FrameEvent
{
    public const float kSpeedDefault = 0.5f;

    public RollerComponent.DIRECTION direction;
    public float speed = kSpeedDefault;

    public override bool Update(FrameEvent newEvent)
    {
        RollerFrameEvent pe = newEvent as RollerFrameEvent;
        if (pe == null) return false;
        direction = pe.direction;
        speed = pe.speed;
        return true;
    }

    /// <summary>
    /// Direction sets the sign: at the default speed, FORWARD gives 0.5 and BACKWARD gives -0.5.
    /// Any other direction gives 0.
    /// </summary>
    public override DataPoint GetDataPoint()
    {
        DataPoint point = new DataPoint();

        switch (direction)
        {
            case RollerComponent.DIRECTION.FORWARD: point.value = speed; break;
            case RollerComponent.DIRECTION.BACKWARD: point.value = -speed; break;
            default: point.value = 0.0f; break;
        }
        return point;
    }
}

[System.Serializable]
public class LEDFrameEvent : FrameEvent
{
    private SColor _color;

    public Color color
    {
        get { return _color.value; }
        set { _color.value = value; }
    }
    public float duration = 4.0f;

    public override bool Update(FrameEvent newEvent)
    {
        LEDFrameEvent led = newEvent as LEDFrameEvent;
        if (led == null) return false;
        color = led.color;
        duration = led.duration;
        return true;
    }

    public override DataPoint GetDataPoint()
    {
        DataPoint point = new DataPoint();
        point.color = color;
        return point;
    }
}

[System.Serializable]
public class SpecialFrameEvent : FrameEvent
{
    private float x;
    private float y;
    private float z;
    public bool on = true;

    public Vector3 position
    {
        get { return new Vector3(x, y, z); }
        set
        {
            x = value.x;
            y = value.y;
            z = value.z;
        }
    }

    public override bool Update(FrameEvent newEvent)
    {
        SpecialFrameEvent event2 = newEvent as SpecialFrameEvent;
        if (event2 == null) return false;
        on = event2.on;
        position = event2.position;
        return true;
    }
}

[System.Serializable]
public class ServoFrameEvent : FrameEvent
{
    /// <summary>
    /// A null angle or color means this keyframe leaves that property unset.
    /// </summary>
    public float? angle;
    public Color? color
    {
        get { return (_color == null) ? (Color?)null : _color.Value.value; }
        set
        {
            if (value == null)
            {
                _color = null;
            }
            else
            {
                if (_color == null) _color = new SColor();
                _color = new SColor(value.Value);
            }
        }
    }
    private SColor? _color;

    /// <summary>
    /// Not serialized. currentColor falls back to it, then to white, when this event has no color
    /// of its own.
    /// </summary>
    [System.NonSerialized]
    public Color? prevColor = null;
    [System.NonSerialized]
    public float? prevAngle = null;

    public Color currentColor
    {
        get
        {
            if (color != null) return (Color)color;
            if (prevColor != null) return (Color)prevColor;
            return Color.white;
        }
    }

    /// <summary>
    /// Only non-null angle and color are copied, so an incoming event that carries just a color
    /// keeps the existing angle.
    /// </summary>
    public override bool Update(FrameEvent newEvent)
    {
        ServoFrameEvent servo = newEvent as ServoFrameEvent;
        if (servo == null) return false;
        if (servo.angle != null)
        {
            angle = servo.angle.Value;
        }
        if (servo.color != null)
        {
            color = servo.color.Value;
        }
        return true;
    }

    public override DataPoint GetDataPoint()
    {
        DataPoint point = new DataPoint();
        if (angle != null)
        {
            // Scales degrees by 1/180, so 90 gives 0.5 and -90 gives -0.5. A null angle leaves
            // value untouched.
            point.value = angle.Value / 180.0f;
        }
        point.color = color;
        return point;
    }
}

/// <summary>
/// frameEvents is indexed [module][slot], eight by four, matching the eight descriptors
/// AnimationData creates. Every entry in the three arrays starts null.
/// </summary>
[System.Serializable]
public class KeyFrame
{
    public FrameEvent[][] frameEvents;
    public SpecialFrameEvent[] pcbLEDs;
    public SpecialFrameEvent[] effectorPositions;

    public KeyFrame()
    {
        frameEvents = new FrameEvent[8][];
        for (int i = 0; i < frameEvents.Length; i++)
        {
            frameEvents[i] = new FrameEvent[4];
        }
        pcbLEDs = new SpecialFrameEvent[4];
        effectorPositions = new SpecialFrameEvent[4];
    }
}
