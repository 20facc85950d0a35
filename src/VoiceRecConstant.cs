/*
 * Each frame copies microphone data from the SpectrumMicrophone object into m_micData, and
 * subclasses may override GetMicData. Both objects are found by name in Start, and exceptions are
 * logged so Update keeps running each frame.
 */
using UnityEngine;

public class VoiceRecConstant : MonoBehaviour
{
    private SpectrumMicrophone m_sm;
    protected float[] m_micData;
    private WordDetection m_wd;

    void Start()
    {
        m_sm = GameObject.Find("SpectrumMicrophone").GetComponent<SpectrumMicrophone>();
        m_wd = GameObject.Find("WordDetection").GetComponent<WordDetection>();
    }

    void Update()
    {
        try
        {
            GetMicData();
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("Update exception={0}", e));
        }
    }

    protected virtual void GetMicData()
    {
        m_micData = m_sm.GetData(0);
        
    }
}
