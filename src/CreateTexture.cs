/*
 * On a fresh start, gives the renderer a new Transparent/Diffuse material. Eight times in ten its
 * texture is a generated 2x2 pattern of two random opaque colours; otherwise it uses
 * referenceTexture.
 */
using UnityEngine;

public class CreateTexture : MonoBehaviour 
{
	[SerializeThis] Texture2D texture;
	public Texture2D referenceTexture;
	
	void Start () 
	{
		if (LevelSerializer.IsDeserializing) return;
		
		var mat = new Material(Shader.Find("Transparent/Diffuse"));
		
		if (Random.value < 0.8f)
		{
			texture = new Texture2D(2, 2);	
				
			var col1 = new Color(Random.value, Random.value, Random.value, 1);
			var col2 = new Color(Random.value, Random.value, Random.value, 1);
			
			// Diagonal pixels share a colour to form a checker, and Apply uploads the SetPixel
			// changes.
			texture.SetPixel(0, 0, col1);
			texture.SetPixel(0, 1, col2);
			texture.SetPixel(1, 1, col1);
			texture.SetPixel(1, 0, col2);
			
			texture.Apply();
		}
		else
		{
			texture = referenceTexture;
		}
		
		mat.mainTexture = texture;
		
		GetComponent<Renderer>().material = mat;
	}
}
