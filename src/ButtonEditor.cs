/*
 * A slide-in panel that edits a TriggerButton's image name and color. Awake links the children of
 * the image and color containers to SelectImage and SelectColor through their onSelected
 * callbacks. SetTrigger stores the node and preselects the entries that match it. Each selection
 * then writes straight back to the node. The animator's isHidden flag drives the panel in and out,
 * and the object destroys itself once it has slid out.
 */
using UnityEngine;


using UnityEngine.UI;



public class ButtonEditor : NodeEditor {
	
	TriggerButton m_tb;



	// Inspector variables

	[SerializeField]

	Sprite[] spritesToShow;
	
	BEButtonHelper[] m_icons;
	BEButtonHelper[] m_colors;

	[SerializeField]

	Animator panelAnimator;



	[SerializeField]

	GameObject imageContainer;

	
	BEButtonHelper selectedImage;



	[SerializeField]

	GameObject colorContainer;

	
	BEButtonHelper selectedColor;



	/// <summary>
	/// Guard flags that let InitImages and InitColors run once, whether they are called from Awake
	/// or from SetTrigger.
	/// </summary>
	bool initImages;

	bool initColors;



	
	#region Setup



	// State

	void OnEnable ()
	{

		panelAnimator.SetBool ("isHidden", false);

	}

	void OnDisable ()
	{

		panelAnimator.SetBool ("isHidden", true);

	}



	void Awake ()
	{

		InitImages ();

		InitColors ();

	}



	public void Close ()
	{
		if (sfxManager.instance != null) {
				sfxManager.instance.defaultButton.Play ();
		}
		panelAnimator.SetBool ("isHidden", true);

	}

	#endregion

	
	
	void InitImages ()
	{
		if (initImages)
		{
			return;
		}
		
		// The array is sized by child count. Slots past the number of sprites stay null, which is
		// why the name match below checks for null.
		m_icons = new BEButtonHelper [imageContainer.transform.childCount];

		if(imageContainer.transform.childCount < spritesToShow.Length) {
			Debug.Log("Add more image GO"); 
		}
		
		for (int i = 0; i < imageContainer.transform.childCount; i++)
		{
			if (i < spritesToShow.Length)
			{
				BEButtonHelper bh = imageContainer.transform.GetChild (i).GetComponent<BEButtonHelper> ();

				m_icons [i] = bh;

				bh.onSelected += SelectImage;



				Transform iconTransform = bh.transform.SearchForChild ("Icon");

				iconTransform.GetComponent<Image> ().sprite = spritesToShow [i];
			}
			
		}

		initImages = true;
	}

	
	void InitColors ()
	{

		if (initColors)
		{
			return;
		}
		
		m_colors = new BEButtonHelper [colorContainer.transform.childCount];

		for (int i = 0; i < colorContainer.transform.childCount; i++)
		{
			// The helper sits on each color child's Icon object, so the Image whose color is
			// compared and applied is the Icon's Image.
			BEButtonHelper bh = colorContainer.transform.GetChild (i).SearchForChild ("Icon").GetComponent<BEButtonHelper> ();
			m_colors [i] = bh;
			
			bh.onSelected += SelectColor;
		}

		initColors = true;
	}



	public void SetTrigger (TriggerButton triggerButtonNode) 
	{
		
		m_tb = triggerButtonNode;

		if (!initImages)
		{
			InitImages ();
		}

		if (!initColors)
		{
			InitColors ();
		}



		// Default to no image and no color
		if (m_tb.buttonName == string.Empty) {

			// Selecting these fires onSelected, which calls SelectImage and SelectColor. Those
			// write the first entries' sprite name and color back into the node.
			m_icons [0].selected = true;
			
			m_colors [0].selected = true;



		} else {
			
			for (int i = 0; i < m_icons.Length; i++) {

				if (m_icons [i] != null && m_tb.buttonName == m_icons [i].transform.SearchForChild ("Icon").GetComponent<Image> ().sprite.name) {

					m_icons [i].selected = true;
					
				}
				
			}
			
			for (int i = 0; i < m_colors.Length; i++) {

				// An exact Color equality test, so a stored color selects an entry only if it
				// matches that swatch's Image color.
				if (m_tb.buttonColor == m_colors[i].GetComponent<Image>().color) {

					m_colors [i].selected = true;

				}

			}

		}
	}





	// Buttons

	public void SelectImage (BEButtonHelper button)
	{

		if (selectedImage != null) {

			// Setting false does not call onSelected, so deselecting the previous button cannot
			// re-enter this method.
			selectedImage.selected = false;

		}
		
		selectedImage = button;
		
		SetImage (selectedImage.transform.SearchForChild("Icon").GetComponent<Image>());
		if (sfxManager.instance != null) {
			sfxManager.instance.defaultButton.Play ();
		}
	}

	
	public void SelectColor (BEButtonHelper button)
	{

		if (selectedColor != null) {

			selectedColor.selected = false;

		}
		
		selectedColor = button;
		
		SetColor (selectedColor.GetComponent<Image>().color);
		if (sfxManager.instance != null) {
			sfxManager.instance.soundList[15].Play ();
		}

	}

	
	
	#region Attribute Setters

	
	void SetImage (Image selectedImage)
	{
		m_tb.buttonName = selectedImage.sprite.name;
	}

	
	void SetColor (Color selectedColor)
	{
		// set color
		m_tb.buttonColor = selectedColor;
	}

	#endregion



	void OnFinishedSlidingIn() {

	}

	// Called on animator event

	void OnFinishedSlidingOut() {

		Destroy (gameObject);

	}

	
	
}
