/*
 * Ties a UI slider to the checkScore of the WordDetection component on the scene object named
 * "WordDetection". Awake and OnEnable load the slider and its label from checkScore, and Update
 * writes the slider value back to checkScore every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnPlayVoiceSlider : MonoBehaviour
{
    private WordDetection m_wd;

    [SerializeField]
    private Slider m_testSlider;
    [SerializeField]
    private Text m_testText;

    private void Awake()
    {
        m_wd = GameObject.Find("WordDetection").GetComponent<WordDetection>();
        m_testSlider.value = m_wd.checkScore;

        UpdateSliderValue();
    }

    private void OnEnable()
    {
        m_testSlider.value = m_wd.checkScore;
        UpdateSliderValue();
    }

    public void UpdateSliderValue()
    {
        m_testText.text = m_testSlider.value + string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        m_wd.checkScore = m_testSlider.value;
    }
}
