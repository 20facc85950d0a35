/*
 * Shows one saved file as a button in a list. `Start` tints the panel by `type`, and a click
 * passes the button to `fileManager.SelectFile`. For LIM entries, the label can be replaced by a
 * name reported through a `BluetoothLE` `getLIMInfoCallback`. `UpdateLIMName` subscribes and
 * records the device; `UpdateLIMFileInfo` filters by `limId`; `OnDestroy` unsubscribes from every
 * recorded device. `Delete` removes the backing files by type, then fades the button out and
 * destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class FileButton : MonoBehaviour 
{
	public enum TYPE
	{
		NORMAL = 0,
		LIM = 1,
		PRESET = 2,
		ANIM_BEHAVIOR = 3,
        BEHAVIORS = 4,
        SOUND = 5,
	}

	public FileManager fileManager;
	public Text buttonName;
	public int limId;

	private string _path;
	public TYPE type;
	public Button button;
	public Text label;
	public Color normalColor = Color.white;
	public Color limColor = Color.grey;
	public Color presetColor = Color.yellow;
	public Color bbColor = Color.blue;

    private string fileName = string.Empty;
    private List<BluetoothLE> subscribedBLEs = new List<BluetoothLE>();

    /// <summary>
    /// Setting the path also refreshes the label, which reads `FileName`. So `type` must already be
    /// set for a LIM entry to show the right name.
    /// </summary>
    public string FilePath
	{
		get
		{
			return _path;
		}

		set
		{
			_path = value;
            label.text = FileName;
		}

	}

    /// <summary>
    /// A LIM entry returns the device-reported name once one has arrived. Every other case returns
    /// the path's file name without extension, e.g. ".../Saved/Wave.anim" gives "Wave".
    /// </summary>
    public string FileName
    {
        get
        {
            if (type == TYPE.LIM)
            {
                if (fileName == string.Empty)
                {
                    Debug.LogWarning("Haven't retrieved filename returning filePath name");
                    return System.IO.Path.GetFileNameWithoutExtension(_path);
                }
                else
                {
                    return fileName;
                }
            }
            return System.IO.Path.GetFileNameWithoutExtension(_path);
        }
    }

    public void UpdateLIMName(int index, BluetoothLE BLE)
    {
        BLE.getLIMInfoCallback += UpdateLIMFileInfo;
        // Recorded so `OnDestroy` can remove the handler. Subscribing the same device twice adds
        // the handler twice, and `OnDestroy` removes it twice.
        subscribedBLEs.Add(BLE);
    }

    void OnDestroy()
    {
        // Unsubscribing stops a device from calling into a destroyed button; null entries are
        // skipped.
        foreach (BluetoothLE b in subscribedBLEs)
        {
            if (b != null)
            {
                b.getLIMInfoCallback -= UpdateLIMFileInfo;
            }
        }
        subscribedBLEs.Clear();
    }

    void UpdateLIMFileInfo(byte index, float duration, string name)
    {
        // Every subscribed button gets each callback, so only the button whose `limId` matches the
        // reported index updates, e.g. index 3 renames only `limId` 3.
        if (index == limId)
        {
            Debug.Log("Updating LIM info to new name:" + name);
            fileName = name;
            label.text = FileName;
        }
    }

	void Awake ()
	{
		button.onClick.AddListener (OnClick);		
	}
	
	void Start ()
	{
		// Requires an `Image` on the same GameObject.
		Image panelImage = GetComponent<Image>();
		switch(type)
		{
		case TYPE.LIM:
			panelImage.color = limColor;
			break;
		case TYPE.NORMAL:
            panelImage.color = normalColor;
            break;
        case TYPE.SOUND:
            panelImage.color = normalColor;
            break;
        case TYPE.PRESET:
			panelImage.color = presetColor;
			break;
		case TYPE.ANIM_BEHAVIOR:
			panelImage.color = normalColor;
			break;
        case TYPE.BEHAVIORS:
            panelImage.color = bbColor;
            break;
		}
	}

    public void Delete()
    {
        // NORMAL and ANIM_BEHAVIOR also delete the matching ".sound" file via `FileName`. LIM
        // removes nothing on disk but still fades out. PRESET returns before the animation, so the
        // button stays.
        switch (type)
        {
        case TYPE.SOUND:
            File.Delete(FilePath);
            break;
        case TYPE.NORMAL:
            File.Delete (FilePath);
            FileHelper.instance.DeleteSoundFile(FileName);
			break;
        case TYPE.ANIM_BEHAVIOR:
            File.Delete(FilePath);
            FileHelper.instance.DeleteSoundFile(FileName);
            break;
        case TYPE.LIM:
            break;
        case TYPE.PRESET:
            return;
        case TYPE.BEHAVIORS:
            File.Delete(FilePath);
            break;
        }
        StartCoroutine(DeleteAnimation(1.0f));
    }

	public void ForceFileName(string text)
	{
		// For a LIM entry this also becomes what `FileName` returns.
		fileName = text;
		label.text = fileName;
	}

	/// <summary>
	/// Requires a `CanvasGroup`. Alpha goes linearly from its starting value to 0, e.g. duration 1
	/// and start 1 give 0.5 after 0.5 s. The loop ends once elapsed passes duration; `Lerp` clamps
	/// that last step to 0.
	/// </summary>
	IEnumerator DeleteAnimation(float duration)
	{
		CanvasGroup group = this.GetComponent<CanvasGroup>();
		float elapsed = 0.0f;
		float initialAlpha = group.alpha;
		while (elapsed <= duration)
		{
			yield return null;
			elapsed += Time.deltaTime;
			float alpha = Mathf.Lerp(initialAlpha, 0.0f, (elapsed / duration));
			group.alpha = alpha;
		}

		Destroy (this.gameObject);
	}

   
	void OnClick()
	{
		fileManager.SelectFile (this);
	}
}
