/*
 * A button that, when clicked, sets FileManager.AddingFileObject, opens the load page that matches
 * its LoadType, and then sets ModeSelector.startInFiles.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class filesButtons : MonoBehaviour
{
    public enum LoadType { FILES_ANIMATION, FILES_AUDIO, FILES_BEHAVIORS }

    public LoadType load;

    private Button thisButtonController;

    void Awake()
    {
        thisButtonController = GetComponent<Button>();
        thisButtonController.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        // Set before the page switch, so anything that OpenPage triggers already sees it as true.
        FileManager.AddingFileObject = true;

        switch (load)
        {
            case LoadType.FILES_ANIMATION:
                PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_ANIMS);
                break;
            case LoadType.FILES_AUDIO:
				PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_SOUNDS);
                break;
            case LoadType.FILES_BEHAVIORS:
				PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_BEHAVIOURS);
                break;
        }

        ModeSelector.startInFiles = true;
    }
}
