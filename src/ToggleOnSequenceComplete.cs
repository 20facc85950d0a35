/*
 * Flips the active state of every toggleObjects entry once, when the watched SimpleSequencer stops
 * after having been seen playing. Update polls sequencer.playing each frame: startedPlaying
 * records that playback began, and toggled blocks repeats. Seeing playing again clears both flags,
 * which rearms the watcher for the next run.
 */
using UnityEngine;

public class ToggleOnSequenceComplete : MonoBehaviour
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
        if (sequencer.playing && !startedPlaying) {
            startedPlaying = true;
        }

        if (sequencer.playing && toggled) {
            startedPlaying = false;
            toggled = false;
        }

        if (!sequencer.playing && startedPlaying && !toggled) {
            Toggle();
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
