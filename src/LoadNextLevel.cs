using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadNextLevel : MonoBehaviour
{
	public int levelToLoad;
	public int incrementOnClick = 1;

	void Start()
	{
		if(levelToLoad > 0 && SceneManager.sceneCountInBuildSettings > 1)
			SceneManager.LoadScene(levelToLoad);
	}

	void OnClickEvent()
	{
		// Net effect is active buildIndex + incrementOnClick. For example, index 3 with increment
		// 1 loads 4, and anything at or past sceneCountInBuildSettings wraps to 1.
		int loadIndex = SceneManager.GetActiveScene().buildIndex -1;

		loadIndex += incrementOnClick;
		if(loadIndex < 0)
		{
			// load last level
			SceneManager.LoadScene(SceneManager.sceneCountInBuildSettings-1);
		}
		else
		{
			loadIndex++;
			if(loadIndex >= SceneManager.sceneCountInBuildSettings)
			{
				SceneManager.LoadScene(1);// skip main scene
			}
			else
			{
				SceneManager.LoadScene(loadIndex);
			}
		}
	}

}
