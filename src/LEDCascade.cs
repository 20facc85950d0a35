/*
 * Runs a back-and-forth chase across the leds images, lighting one at a time for delay seconds,
 * with an optional sound. Play(true) starts the coroutine only when it is not already running;
 * Play(false) stops it and turns every led off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LEDCascade : MonoBehaviour
{
    public Image[] leds;
    public bool running;
    public AudioSource SFX;
    public float delay = 0.05f;

    public void Play(bool playing)
    {
        if (playing)
        {
            if (!running)
            {
                StartCoroutine(LEDAnimation());
                //helps play cascade SFX
                if (null != SFX) SFX.Play();
            }
            
        }
        else
        {
            running = false;
            StopAllCoroutines();
            //helps stop cascade SFx
            if (null != SFX) SFX.Stop();

            for (int i = 0; i < leds.Length; i++)
                leds[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unity stops coroutines when the object is disabled while running stays true, so enabling it
    /// again restarts the chase from the first led.
    /// </summary>
    void OnEnable()
    {
        if(running)
        {
            Play(false);
            Play(true);
        }
    }

    IEnumerator LEDAnimation()
    {
        running = true;
        int index = 0;
        while (running)
        {
            while (index < leds.Length)
            {
                leds[index].gameObject.SetActive(true);
                yield return new WaitForSeconds(delay);
                leds[index].gameObject.SetActive(false);

                index++;
            }
            // Steps back two so the end led is not lit twice: with 5 leds the forward pass ends at
            // 5, the backward pass starts at 3 and ends at -1, and adding 2 restarts the forward
            // pass at 1.
            index -= 2;
            while (index >= 0)
            {
                leds[index].gameObject.SetActive(true);
                yield return new WaitForSeconds(delay);
                leds[index].gameObject.SetActive(false);

                index--;
            }
            index += 2;
        }
    }
}
