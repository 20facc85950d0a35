using UnityEngine.UI;
using UnityEngine;

//Makes the image of the connecting arrow better accesable
public class ArrowPointHelper : MonoBehaviour {
	public ArrowHelper arrowLine;
    public Image arrowCol;
    
}
