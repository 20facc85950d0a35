/*
 * Hooks a button to remove this game object and, if a sound manager exists, play a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestroyOBJ : MonoBehaviour
{
    public Button deleteButton;
	private void Awake()
	{
		deleteButton.onClick.AddListener(deleteOBJ);
		if (sfxManager.instance != null)
        {
			deleteButton.onClick.AddListener(delegate { sfxManager.instance.defaultButton.Play(); });
        }
	}
    private void deleteOBJ()
    {
        // When this object is the active editor panel, the click only clears that shared
        // reference; the object is not destroyed.
        if (gameObject == buildBehavior.activeEditorPanel)
        {
            buildBehavior.activeEditorPanel = null;
            } else
        {
            Destroy(this.gameObject);
        }
    }
}
