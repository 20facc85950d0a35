/*
 * Animates a loading ring by sweeping its fill between 0 and 1 at one unit per second; each time
 * either end is reached, the direction reverses and the sprite's invert flag toggles.
 */
using UnityEngine;

public class LoadingAnim : MonoBehaviour {
	[SerializeField] private UISprite loadingRing;

	private int directionModifier = 1;

	// Update is called once per frame
	void Update () 
	{
		loadingRing.fillAmount += Time.deltaTime * directionModifier;

		if (loadingRing.fillAmount >= 1 || loadingRing.fillAmount <= 0)
		{
			if(loadingRing.fillAmount >= 1)
			{
				directionModifier = -1;
			}
			else if(loadingRing.fillAmount <= 0)
			{
				directionModifier = 1;
			}

			loadingRing.invert = !loadingRing.invert;
		}
	}
}
