/*
 * Makes a file button open the loader page for its file type and record itself as
 * FileManager.FileObjectToSwap. This happens only when buildBehavior reports nothing being dragged
 * and an editor panel may be created. The type is read from a fileObjectInformation on the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class swapAnimation : MonoBehaviour
{
    private Button thisButtonAnimation;

    void Awake()
    {
        thisButtonAnimation = GetComponent<Button>();
    }

    void Start()
    {
        thisButtonAnimation.onClick.AddListener(Swap);
    }

    void Update()
    {
    }

    void Swap()
    {
        if (buildBehavior.instance.draggingSomething == false)
        {
            if (buildBehavior.canCreateEditorPanel)
            {
                fileObjectInformation myInfo = GetComponent<fileObjectInformation>();

                // LIM has no case here, so a LIM entry opens no page but is still stored as the
                // swap target below.
                switch (myInfo.MyInfoFile.WhatTypeOfFileAreYou)
                {
                    case fileObjectInformation.TypeOfFile.Anim:
						PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_ANIMS);
                        break;
                    case fileObjectInformation.TypeOfFile.Audio:
						PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_SOUNDS);
                        break;
                    case fileObjectInformation.TypeOfFile.Behavior:
						PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_BEHAVIOURS);
                        break;
                }

                FileManager.FileObjectToSwap = gameObject;
            }
        }
    }

}
