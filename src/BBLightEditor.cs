/*
 * Edits the light setting of a CreateLedServo node, switching between servo, eye and Meccabrain
 * sub-editors. Assigning BBNode restores the node's saved light type: None shows the minimal view,
 * and the other types open their matching editor. Each Show method plays a button sound,
 * highlights its button, writes the light type to both the node and this editor, and hands the
 * node to the sub-editor. It then opens that editor, closing the one shown before, and loads the
 * node's stored colours into it. For a node in a combo, the button for the light type used by the
 * other node is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBLightEditor : NodeEditor
{
	/// <summary>
	/// Servos is an alias with the same value as Servo, 0, so a switch can only name one of the
	/// two.
	/// </summary>
	public enum LightType {Servo = 0, Servos = Servo, Eyes = 1, Meccabrain = 2, None = 3};
	public LightType lightType = LightType.Eyes;
    
    [SerializeField]
    private GameObject servoBtn;
    [SerializeField]
    private GameObject eyeBtn;
    [SerializeField]
    private GameObject mecBtn;
    
    Image[] buttonImages;

    [SerializeField]
    private BBServoLightEditor servoLightEditor;
    [SerializeField]
    private eyeLightEditor eyeLightEditor;
	[SerializeField]
	private BBMeccabrainLightEditor meccabrainLightEditor;

    [SerializeField]
    private GameObject minimalView;
    [SerializeField]
    private GameObject fullView;

    GameObject selectedView;

    Color selectedColor;

    CreateLedServo bbNode;

    public CreateLedServo BBNode
    {
        get
        {
            return bbNode;
        }
        set
        {
            bbNode = value; 

            // Assigning null only clears the field; nothing is restored or reset.
            if(bbNode != null)
            {
                SetToPreviousValues( );
            }
        }
    }

    void Awake()
    {
        InitButtonArray();
    }

    void InitButtonArray()
    {
        buttonImages = new Image[3];
        // The three buttons are stored in servo, eye, Meccabrain order; HighlightButton matches
        // them by GameObject.
        buttonImages[0] = servoBtn.GetComponent<Image>();
        buttonImages[1] = eyeBtn.GetComponent<Image>();
        buttonImages[2] = mecBtn.GetComponent<Image>();
    }

    void SetToPreviousValues()
    {
        // None is the only type that leads to the minimal view.
        bool isValidLight = bbNode.lightType != LightType.None;

        if(!isValidLight)
        {
            //Show the minimal view...
            ShowMinimalView();
        }
        else
        {
            //Otherwise, we open the associated editor panel
            switch(bbNode.lightType)
            {
                case LightType.Servo:
                    ShowServoLightEditor();
                    break;
                case LightType.Eyes:
                    ShowEyeLightEditor();
                    break;
            case LightType.Meccabrain:
                ShowMeccabrainLightEditor();
                break;
            }
        }

        //Check to see if this swipe node was a ServoAndLED combo...
        // We need to not have the user be able to update the other light type...
        //  this corrupts both the save (pick one) and the run (they couldn't reset the light otherwise)
        if(bbNode.isPartOfCombo)
        {
            //grab the node from the combo node instead of ourselves...
            BehaviorNode otherNode = bbNode.comboParent.OtherNode(bbNode);

            // With no other node returned, every light button stays as it is.
            if(otherNode != null)
            {
                //They're part of a combo Node...
                // We need to disable the button of the light they did NOT create...

                if(otherNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.ServoLED)
                {
                    // The other node's light type is only read when that node is a ServoLED node.
                    CreateLedServo otherServoLED = otherNode.GetComponent<CreateLedServo>();

                    switch(otherServoLED.lightType)
                    {
                        case LightType.Servo:
                            servoBtn.SetActive(false);
                            break;
                        case LightType.Eyes:
                            eyeBtn.SetActive(false);
                            break;
						case LightType.Meccabrain:
							mecBtn.SetActive(false);
							break;
					}
                }
            }
        }
    }

    void ShowFullView()
    {
        fullView.SetActive(true);
        minimalView.SetActive(false);
    }

	void ShowMinimalView()
	{
		fullView.SetActive(false);
		minimalView.SetActive(true);
	}

    public void ShowServoLightEditor()
    {

		if( sfxManager.instance != null ) {
			sfxManager.instance.defaultButton.Play();
		}

        HighlightButton(servoBtn);

        //Save the light type...
        bbNode.lightType = lightType = LightType.Servo;

        // The node is handed over before the colours are applied below.
        servoLightEditor.bbNode = bbNode;

        ClosePrevAndOpen(servoLightEditor.gameObject);

        ShowFullView();

        //set the colors...
        foreach(var kvp in bbNode.servoColors)
        {
            // Each entry in servoColors is applied by its key name; an empty dictionary leaves the
            // servo editor's colours unchanged.
            servoLightEditor.SetColorByName(kvp.Key, kvp.Value);
        }
    }

    public void ShowEyeLightEditor()
    {
		if( sfxManager.instance != null ) {
			sfxManager.instance.defaultButton.Play();
		}

        HighlightButton(eyeBtn);

        bbNode.lightType = lightType = LightType.Eyes;

        ClosePrevAndOpen(eyeLightEditor.gameObject);

        this.eyeLightEditor.bbNode = bbNode;
        // The node's saved wheel colour and fade value are loaded into the eye editor after it
        // gets the node.
        this.eyeLightEditor.SetValues(bbNode.wheelImageColor, bbNode.fadeValue);

        ShowFullView();
	}

	public void ShowMeccabrainLightEditor()
	{
		if( sfxManager.instance != null ) {
			sfxManager.instance.defaultButton.Play();
		}
		
		HighlightButton(mecBtn);

		bbNode.lightType = lightType = LightType.Meccabrain;
		
		ClosePrevAndOpen(meccabrainLightEditor.gameObject);

		meccabrainLightEditor.bbNode = bbNode;

		ShowFullView();
		
		//Pass the light values down into the light editor
		meccabrainLightEditor.InitColorValues(
			bbNode.BlueBtn,
			bbNode.RedBtn,
			bbNode.GreenBtn,
			bbNode.YellowBtn
			);
	}

    private void ClosePrevAndOpen(GameObject viewToShow)
    {
        // On the first call no view is selected yet, so there is nothing to close.
        if(selectedView != null)
        {
            selectedView.gameObject.SetActive(false);
        }

        selectedView = viewToShow;
        viewToShow.SetActive(true);
    }

    public void CloseWindow()
    {

		if( sfxManager.instance != null ) {
			sfxManager.instance.defaultButton.Play();
		}

        buildBehavior.activeEditorPanel = null;
    }
	
	Color GetSelectedColor()
	{
		// Only the eye editor supplies a colour; servo, Meccabrain and any other type give white.
		switch(lightType)
		{
			case LightType.Eyes:
                return eyeLightEditor.GetSelectedColor();
				
			case LightType.Meccabrain:
                return Color.white;
				
			case LightType.Servo:
                return Color.white;
				
			default:
				return Color.white;
		}
	}

    public void HighlightButton(GameObject buttonToHighlight)
    {
        // Every button is set to gray, then only the one matching the argument turns white; if
        // none matches, all stay gray.
        for (int i = 0; i < buttonImages.Length; i++)
        {
            buttonImages[i].color = Color.gray;

            if (buttonImages[i].gameObject == buttonToHighlight)
            {
                buttonImages[i].color = Color.white;
            }
        }
    }
}
