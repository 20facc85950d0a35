/*
 * Flips the active state of every toggleObjects entry on the first frame the watched
 * SimpleSequencer is seen playing. toggled blocks repeats until playing is seen false. Each object
 * is inverted on its own, so a mixed set stays mixed.
 */
using UnityEngine;

public class ToggleOnSequenceStart : MonoBehaviour
{
    public SimpleSequencer sequencer;
    public GameObject[] toggleObjects;

    private bool startedPlaying;
    private bool toggled;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (sequencer.playing && !toggled) {
            Toggle();
        }

        if (!sequencer.playing && toggled) {
            toggled = false;
        }
    }

    public void Toggle()
    {
        bool state = true;
        foreach (var i in toggleObjects)
        {
            state = i.activeSelf;
            i.SetActive(!state);
        }

        toggled = true;
    }
}
