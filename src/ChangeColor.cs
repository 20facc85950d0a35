/*
 * Recolors this object's Renderer material, or its Light when it has no Renderer, either one
 * channel at a time from float values or to a random opaque color on pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeColor : MonoBehaviour, IPointerClickHandler
{

	void OnEnable()
	{
	}
	  
	 public void SetRed (float value) {
        OnValueChanged (value, 0);
    }
 
    public void SetGreen (float value) {
        OnValueChanged (value, 1);
    }
    
    public void SetBlue (float value) {
        OnValueChanged (value, 2);
    }
    
	public void OnValueChanged(float value, int channel)
	{
        Color col = Color.white;
		if (GetComponent<Renderer>() != null)
		{
			col = GetComponent<Renderer>().material.color;
        }
		else if (GetComponent<Light>() != null)
		{
			col = GetComponent<Light>().color;
		}
        // Color's indexer maps channel 0, 1, 2 to red, green, blue, so SetGreen(0.5) changes only
        // green and keeps the other two channels and alpha.
        col[channel] = value;
        
		if (GetComponent<Renderer>() != null)
		{		
			
			GetComponent<Renderer>().material.color = col;
		}
		else if (GetComponent<Light>() != null)
		{
			GetComponent<Light>().color = col;
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (GetComponent<Renderer>()  != null)
        {
            GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1);
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color = new Color(Random.value, Random.value, Random.value, 1);
        } 
	}
}
