/*
 * Reads and writes app data under `savePath`, which is "Saved" inside
 * `Application.persistentDataPath` and is created on first `Init`. Each method appends its
 * expected extension when `Path.GetExtension` differs, then combines the name with `savePath`.
 * Animations, sounds and VC arrays are written and read with `BinaryFormatter`. Behaviors are
 * written both to a binary file and as JSON in `PlayerPrefs` keyed by the full file name, but are
 * read back only from `PlayerPrefs`. Every `BinaryFormatter` call first sets
 * `MONO_REFLECTION_SERIALIZER`.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Serialization;

public class FileHelper : MonoBehaviour
{
	public const string kAnimExtension = ".anim";
	public const string kBehaviorExtension = ".bbfile";
    /// <summary>
    /// The first `FileHelper` to wake becomes the instance; later ones destroy their GameObject in
    /// `Awake`.
    /// </summary>
    public static FileHelper instance;
    /// <summary>
    /// Static and shared by all calls; stays null until `Init` runs.
    /// </summary>
    public static string savePath;

    /// <summary>
    /// Initializes the instance.
    /// </summary>
	void Awake()
	{
        if (instance == null)
		{
            instance = this;
			Init();
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

    void Start()
    {
        // `Init` does nothing more once `savePath` is set, so this repeat call is harmless.
        Init();
    }

    private void Init()
    {
        if (savePath == null)
        {
            savePath = Path.Combine(Application.persistentDataPath, "Saved");
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
        }
    }

	/// <summary>
	/// Checks if [file exists] [the specified file name].
	/// </summary>
	/// <returns><c>true</c> if [file exists] [the specified file name]; otherwise, <c>false</c>.</returns>
	/// <param name="fileName">File name.</param>
	/// <param name="extensionIncludingDot">Extension including the dot.</param>
	public bool FileExists(string fileName, string extensionIncludingDot)
	{
		// The extension is added only when it is non-empty and differs. Trailing commas, dots and
		// spaces are trimmed first, e.g. "song. " with ".anim" checks "song.anim". With an empty
		// extension, the name is used as given.
		if (!string.IsNullOrEmpty(extensionIncludingDot) && Path.GetExtension(fileName) != extensionIncludingDot) 
		{
			char[] d = new char[]{',', '.', ' '};
			fileName = fileName.TrimEnd (d);
			fileName += extensionIncludingDot;
		}

		string path = Path.Combine(savePath, fileName);
		return File.Exists(path);
	}

	/// <summary>
	/// Writes the animation.
	/// </summary>
	/// <returns><c>true</c>, if animation was written, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	/// <param name="data">Data.</param>
	public bool WriteAnimation(string fileName, AnimationData data)
	{	
		SetEnvironmentVariables();
		
		// Stored exactly as passed, before the extension is added, e.g. "Wave" while the file is
		// "Wave.anim".
		data.animName = fileName;
		if (Path.GetExtension(fileName) != kAnimExtension) 
		{
			fileName +=	kAnimExtension;
		}
		
		string path = Path.Combine(savePath, fileName);
		
		BinaryFormatter formatter = new BinaryFormatter();	
		// `FileMode.Create` overwrites any existing file of that name.
		FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
		formatter.Serialize(file, data);
		file.Close();
		
		Debug.Log("anim file path: " + path);
		
		return true;
	}

    /// <summary>
    /// Wraps the object in a one-element list, which is why `ReadSavedBehaviorAsGameObject` takes
    /// element 0.
    /// </summary>
    public bool WriteBehavior(string fileName, GameObject data)
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(data);
        return WriteBehavior(fileName, list);
    }

    public bool WriteBehavior(string fileName, List<GameObject> data)
	{
		SetEnvironmentVariables();
		
		if (Path.GetExtension(fileName) != kBehaviorExtension) 
		{
            fileName += kBehaviorExtension;
		}
		
		string path = Path.Combine(savePath, fileName);
		
		BinaryFormatter formatter = new BinaryFormatter();	
		FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
        // The binary file holds `UnitySerializer.Serialize` output. `PlayerPrefs` gets JSON under
        // the name with extension, e.g. "Dance.bbfile".
        formatter.Serialize(file, UnitySerializer.Serialize(data));

        PlayerPrefs.SetString(fileName, UnitySerializer.JSONSerialize(data));
        PlayerPrefs.Save();

		file.Close();

		Debug.LogWarning("file path: " + path);
		
		return true;
	}

	public List<GameObject> ReadSavedBehaviorAsList(string fileName)
	{
		if (Path.GetExtension(fileName) != kBehaviorExtension) 
		{
            fileName += kBehaviorExtension;
		}
		SetEnvironmentVariables();
        // Reads only from `PlayerPrefs`, not the file; `as` gives null when the result is not a
        // `List<GameObject>`.
        List<GameObject> newList = UnitySerializer.JSONDeserialize(PlayerPrefs.GetString(fileName)) as List<GameObject>;

		return newList;
	}

	public GameObject ReadSavedBehaviorAsGameObject(string fileName)
	{
		if (Path.GetExtension(fileName) != kBehaviorExtension) 
		{
            fileName += kBehaviorExtension;
		}
		SetEnvironmentVariables();
        List<GameObject> newList = UnitySerializer.JSONDeserialize(PlayerPrefs.GetString(fileName)) as List<GameObject>;
        GameObject newGO = (GameObject)newList[0];

        return newGO;
	}
    
    public AnimationData ReadSavedAnimation(string fileName)
	{
		if (Path.GetExtension(fileName) != kAnimExtension) 
		{
            fileName += kAnimExtension;
		}
        Debug.Log(fileName);
		string path = Path.Combine(savePath, fileName);
		// `ReadAnimation` repeats the extension check, which changes nothing for a name already
		// completed here.
		return ReadAnimation(path);
	}

    /// <summary>
    /// Reads the saved animation.
    /// </summary>
    /// <returns>The saved animation.</returns>
    /// <param name="path">Path.</param>
    public AnimationData ReadAnimation(string path)
    {
        SetEnvironmentVariables();

        if (Path.GetExtension(path) != kAnimExtension)
        {
            path += kAnimExtension;
        }

        // A missing file yields null rather than an exception, so callers must handle null.
        if (!File.Exists(path))
        {
            return null;
        }
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
        AnimationData newData = (AnimationData)formatter.Deserialize(file);
        file.Close();

        return newData;
    }

	public bool FileTextWrite(string aFileName, string aExtension, string data)
	{
		if (Path.GetExtension(aFileName) != aExtension) 
		{
			aFileName +=	aExtension;
		}
		
		SetEnvironmentVariables();
		string path = Path.Combine(savePath, aFileName);
		
		// `StreamWriter(path)` overwrites any existing file.
		using (TextWriter tw = new StreamWriter(path))
		{
			tw.Write(data);
		}
		
		Debug.LogWarning("file path: " + path);
		
		return true;
	}
			
	public string FileTextRead(string aFileName, string aExtension)
	{
		string data = string.Empty;
		if (Path.GetExtension(aFileName) != aExtension) 
		{
			aFileName +=	aExtension;
		}
		
		SetEnvironmentVariables();
		string path = Path.Combine(savePath, aFileName);
		// Only `IOException` is caught; on that failure `data` keeps its initial empty value.
		try
		{
			using (TextReader tr = new StreamReader(path))
			{
				data = tr.ReadToEnd();
			}
			Debug.LogWarning("Read file path: " + path);
		}
		catch (IOException e)
		{
			Debug.LogWarning("Error Reading: " + path + e.ToString());
		}
		
		return data;
	}

	public void DeleteSoundFile(string fileName)
	{
		if (System.IO.Path.GetExtension(fileName) != ".sound") 
		{
			fileName +=	".sound";
		}
		// Deletes only when the file exists, so deleting a missing sound is silent.
		if(SoundFileExists(fileName))
		{
			File.Delete(Path.Combine(savePath, fileName));
		}
	}

    public bool SoundFileExists(string fileName)
    {
        if (System.IO.Path.GetExtension(fileName) != ".sound")
        {
            fileName += ".sound";
        }

        string path = Path.Combine(savePath, fileName);

        return File.Exists(path);
    }

    /// <summary>
    /// Writes the sound.
    /// </summary>
    /// <returns><c>true</c>, if sound was written, <c>false</c> otherwise.</returns>
    /// <param name="fileName">File name.</param>
    /// <param name="data">Data.</param>
    public bool WriteSound(string fileName, float[] data)
    {
        SetEnvironmentVariables();

        if (Path.GetExtension(fileName) != ".sound")
        {
            fileName += ".sound";
        }

        string path = Path.Combine(savePath, fileName);

        BinaryFormatter formatter = new BinaryFormatter();	
        FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
        formatter.Serialize(file, data);
        file.Close();

        Debug.Log("audio file path: " + path);
        return true;
    }

    /// <summary>
    /// `ReadSound` has no existence check, so a missing file makes `FileStream` with
    /// `FileMode.Open` throw.
    /// </summary>
    public float[] ReadSavedSound(string fileName)
    {
        if (Path.GetExtension(fileName) != ".sound")
        {
            fileName += ".sound";
        }
        string path = Path.Combine(savePath, fileName);
        return ReadSound(path);
    }

    /// <summary>
    /// Reads the sound.
    /// </summary>
    /// <returns>The sound samples.</returns>
    /// <param name="path">Path.</param>
    float[] ReadSound(string path)
    {
        SetEnvironmentVariables();

        if (Path.GetExtension(path) != ".sound")
        {
            path += ".sound";
        }

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
        float[] newData = (float[])formatter.Deserialize(file);
        file.Close();

        return newData;
    }

    /// <summary>
    /// Sets the environment variables.
    /// </summary>
    static void SetEnvironmentVariables()
    {
        // Sets a process-wide variable; repeating it on each call ensures it is in place before
        // every serialization.
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    /// <summary>
    /// Same pattern as the sound helpers, but with the ".vc" extension.
    /// </summary>
    public void DeleteVC(string fileName)
    {
        if (System.IO.Path.GetExtension(fileName) != ".vc")
        {
            fileName += ".vc";
        }
        if (VCFileExists(fileName))
        {
            File.Delete(Path.Combine(savePath, fileName));
        }
    }

    public bool VCFileExists(string fileName)
    {
        if (System.IO.Path.GetExtension(fileName) != ".vc")
        {
            fileName += ".vc";
        }

        string path = Path.Combine(savePath, fileName);

        return File.Exists(path);
    }

    /// <summary>
    /// Writes the VC data.
    /// </summary>
    /// <returns><c>true</c>, if the data was written, <c>false</c> otherwise.</returns>
    /// <param name="fileName">File name.</param>
    /// <param name="data">Data.</param>
    public bool WriteVC(string fileName, float[] data)
    {
        SetEnvironmentVariables();

        if (Path.GetExtension(fileName) != ".vc")
        {
            fileName += ".vc";
        }

        string path = Path.Combine(savePath, fileName);

        BinaryFormatter formatter = new BinaryFormatter();	
        FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
        formatter.Serialize(file, data);
        file.Close();

        Debug.LogWarning("file path: " + path);
        return true;
    }

    public float[] ReadSavedVC(string fileName)
    {
        if (Path.GetExtension(fileName) != ".vc")
        {
            fileName += ".vc";
        }
        string path = Path.Combine(savePath, fileName);
        return ReadVC(path);
    }

    float[] ReadVC(string path)
    {
        SetEnvironmentVariables();

        if (Path.GetExtension(path) != ".vc")
        {
            path += ".vc";
        }

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
        float[] newData = (float[])formatter.Deserialize(file);
        file.Close();

        return newData;
    }

}
