using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A small script that is attached to buttons to change the game levels when it's pressed.
/// </summary>
public class LoadScene : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loads by name in single mode, replacing the current scene; the name must be a scene included
    /// in the build.
    /// </summary>
    public void Load(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
