/*
 * Leaves the splash panel for the account UI when the logo video ends; the end handler is attached
 * only while the panel is enabled, so a disabled splash cannot navigate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SplashScreen : PanelWrapper
{
    [SerializeField]
    private NorroZoUIManager smUIManager;

    public bool clearSavedAccount = false;

    [SerializeField]
    private MediaPlayerCtrl smLogoVideo;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        smLogoVideo.OnEnd += NextPage;
    }

    private void OnDisable()
    {
        smLogoVideo.OnEnd -= NextPage;
    }

    public void NextPage()
    {
        smUIManager.OpenUIImmediately("NorroZoAccountUI");
        Active = false;
    }
}
