/*
 * Holds a file entry's path, type and icons, and sets the Image on the same GameObject to the icon
 * that matches the type. The Image is fetched in Awake and the icon is applied in Start, so
 * IconChange needs Awake to have run. Call it again after changing WhatTypeOfFileAreYou.
 */
using UnityEngine;

using UnityEngine.UI;
using System.IO;

public class fileObjectInformation : MonoBehaviour
{
    public enum TypeOfFile { Anim, LIM, Audio, Behavior }

    [System.Serializable]
    public class MyInformationFile
    {

        public string FileName
        {
            // Drops the folders and the last extension; for example, folder/walk.anim gives walk.
            get { return Path.GetFileNameWithoutExtension(filePath); }
           
        }

        public Text title;
        public TypeOfFile WhatTypeOfFileAreYou;

        public string filePath;

        public Sprite AnimIcon;
        public Sprite AudioIcon;
        public Sprite BehaviorIcon;
    }

    private Image iconSprite;

    public MyInformationFile MyInfoFile;

    public void IconChange()
    {
        switch (MyInfoFile.WhatTypeOfFileAreYou)
        {
            case TypeOfFile.Anim:
            // LIM files share the animation icon.
            case TypeOfFile.LIM:

                iconSprite.sprite = MyInfoFile.AnimIcon;
                break;
            case TypeOfFile.Audio:
                iconSprite.sprite = MyInfoFile.AudioIcon;
                break;
            case TypeOfFile.Behavior:
                iconSprite.sprite = MyInfoFile.BehaviorIcon;
                break;
        }
    }

    private void Awake()
    {
        iconSprite = GetComponent<Image>();
    }

    private void Start()
    {
        IconChange();
    }
}
