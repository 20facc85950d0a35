/*
 * Motion capture page that records poses of a 3D robot rig onto a MocapTimeline. OnEnable picks
 * the tall or short rig from the current robot's model, gathers its servos, IK controllers and
 * effectors, hooks three timeline events and starts with recording off. While recording, each
 * timeline tick writes changed servos and active effector positions into the current frame.
 * Restoring a frame pushes its state back into matching servos. OnDisable unhooks the events and
 * hides both rigs.
 */
using UnityEngine;

public class MocapPage : PanelWrapper
{
    public static MocapPage instance;

    public GameObject tallMocap;
    public GameObject shortMocap;

    public MocapTimeline timeline;

    Servo3D[] servos;
    RootMotion.FinalIK.IK[] controllers;
    Effector3D[] effectors;

    PelrolixConfig.MODEL model = PelrolixConfig.MODEL.TALL;

    void OnEnable()
    {
        model = PageManagerSingleton.Instance.currentPelrolix.model;

        // OTHER is handled exactly like TALL.
        switch (model)
        {
            case PelrolixConfig.MODEL.OTHER:
                tallMocap.SetActive(true);
                shortMocap.SetActive(false);
                servos = tallMocap.GetComponentsInChildren<Servo3D>();
                controllers = tallMocap.GetComponentsInChildren<RootMotion.FinalIK.IK>();
                SetEffectors(tallMocap.GetComponentsInChildren<Effector3D>());
            break;
            case PelrolixConfig.MODEL.TALL:
                tallMocap.SetActive(true);
                shortMocap.SetActive(false);
                servos = tallMocap.GetComponentsInChildren<Servo3D>();
                controllers = tallMocap.GetComponentsInChildren<RootMotion.FinalIK.IK>();
                SetEffectors(tallMocap.GetComponentsInChildren<Effector3D>());
                break;
            case PelrolixConfig.MODEL.SHORT:
                tallMocap.SetActive(false);
                shortMocap.SetActive(true);
                servos = shortMocap.GetComponentsInChildren<Servo3D>();
                controllers = shortMocap.GetComponentsInChildren<RootMotion.FinalIK.IK>();
                SetEffectors(shortMocap.GetComponentsInChildren<Effector3D>());
                break;
        }

        // All three listeners are removed again in OnDisable.
        timeline.timelineTick.AddListener(Tick);
        timeline.restoreFrame.AddListener(RestoreFrameEvent);
        timeline.recordButton.playButton.AddListener(RecordMocap);

        RecordMocap(false);
        // Opened straight from the scan page, which turns updates off, the poses must reach the robot.
        timeline.SC.BLE.setUpdateState(true);
    }

    /// <summary>
    /// Places each effector in a four-slot array at the index of its location. A missing location
    /// leaves a null slot, which the loops in RecordMocap and Tick skip, and a duplicate location
    /// overwrites the earlier effector. The timeline then takes the array as frame zero.
    /// </summary>
    void SetEffectors(Effector3D[] efs)
    {
        effectors = new Effector3D[4];
        for(int i= 0; i < efs.Length; i++)
        {
            effectors[(int)efs[i].location] = efs[i];
        }
        timeline.InitializeFrameZeroEffectors(effectors);
    }

    /// <summary>
    /// Turns servos, IK controllers and present effectors on or off together, then sets the
    /// timeline's recording state to match; it is also the record button's listener.
    /// </summary>
    public void RecordMocap(bool record)
    {
        for (int i = 0; i < servos.Length; i++)
        {
            servos[i].Active = record;
        }
        for(int i = 0; i < controllers.Length; i++)
        {
            controllers[i].enabled = record;
        }
        for (int i = 0; i < effectors.Length; i++)
        {
            if (effectors[i] == null)
                continue;
            effectors[i].Active = record;
        }
        timeline.Record(record);
    }

    /// <summary>
    /// Only servos whose slot and module both match the event take its state.
    /// </summary>
    void RestoreFrameEvent(FrameEvent fe)
    {
        for(int i = 0; i < servos.Length; i++)
        {
            Servo3D servo = servos[i];
            if (servo.slot == fe.slot && servo.module == fe.module)
            {
                servo.RestoreState(fe);
            }
        }
    }

    /// <summary>
    /// Grows the animation to reach the frame first. It then inserts an event for each servo
    /// flagged Changed and a position event for each active effector. Effector events are stored
    /// under module -2 with the effector's location as the slot.
    /// </summary>
    void Tick(int frame)
    {
        timeline.ExtendAnimation(frame);
        for (int i = 0; i < servos.Length; i++)
        {
            Servo3D servo = servos[i];
            if (servo.Changed)
            {
                FrameEvent fe = servo.GetFrameEvent(false);
                timeline.InsertFrameEvent(fe, frame, fe.module, fe.slot);
            }
        }

        for (int i = 0; i < effectors.Length; i++)
        {
            Effector3D eff = effectors[i];
            if (eff == null)
                continue;
            if (!eff.Active)
                continue;

            SpecialFrameEvent fe = new SpecialFrameEvent();
            fe.position = eff.LocalPosition;
            timeline.InsertFrameEvent(fe, frame, -2, (int)eff.location);
        }
    }

    /// <summary>
    /// Removes exactly the listeners OnEnable added, so the next enable does not register them
    /// twice. Servos are deactivated and the array dropped; OnEnable gathers it again.
    /// </summary>
    void OnDisable()
    {
        timeline.timelineTick.RemoveListener(Tick);
        timeline.restoreFrame.RemoveListener(RestoreFrameEvent);
        timeline.recordButton.playButton.RemoveListener(RecordMocap);
        if (tallMocap != null)
        {
            tallMocap.SetActive(false);
        }
        if (shortMocap != null)
        {
            shortMocap.SetActive(false);
        }

        for (int i = 0; i < servos.Length; i++)
        {
            servos[i].Active = false;
        }
        servos = null;
    }
}
