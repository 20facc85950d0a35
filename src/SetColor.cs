/*
 * Caches this object's required Image on Awake and sets its color on request.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SetColor : MonoBehaviour 
{
    private Image _image;

    public void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void Set(Color color)
    {
        _image.color = color;
    }
}
