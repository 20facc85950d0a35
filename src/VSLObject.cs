/*
 * Makes one block of a visual script editor that the mouse can drag, snap into chains, run and
 * save. Each block is a node in a list that links both ways through prevObj and nextObj. The
 * manager found in Awake keeps the heads of chains as groups, and setPrevObj and AttachPrevObj add
 * or remove this block there as its previous link changes. After a drag, MouseUp asks the manager
 * for a target, and the target's AttachObj picks the loop, previous or next link. A run moves down
 * the chain through AutoCall, CallCommon and Done. GenerateSaveData writes a chain as
 * comma-separated lines, and RestoreSaveData rebuilds a chain from those lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class VSLObject : MonoBehaviour {
	//a temporary global debug variable
	bool debug = false;
	//some dynamics
	public bool isPrototype = true;
	public bool isSelected = false;
	/// <summary>
	/// The previous and next blocks in the chain; a block with no prevObj is the head of a chain,
	/// and the manager tracks it as a group.
	/// </summary>
	[SerializeField] private VSLObject prevObj;
	[SerializeField] private VSLObject nextObj;
	/// <summary>
	/// Offset from the mouse's hit point on the manager's collider to the block's position, kept so
	/// the block does not jump to the cursor when a drag starts.
	/// </summary>
	private Vector2 dragOffset = new Vector2(0.0f, 0.0f);
	private bool isDragging = false;
	/// <summary>
	/// Run state: isActivated is true between a call and Done; isAuto makes Done start nextObj;
	/// otherwise caller is notified through callbackFunc.
	/// </summary>
	private bool isActivated = false;
	private bool isAuto = false;
	private VSLObject caller = null;
	private string callbackFunc = null;
	public VSLManager vslMng;

	//variables for connecting blocks
	public Vector2[] attachPoints;
	/// <summary>
	/// Half-width and half-height of the snap box around each attach point, so a point matches
	/// within ±30 in x and ±40 in y, edges included.
	/// </summary>
	Vector2 attachBoxDimensions = new Vector2(30.0f, 40.0f);

	//next point is where, in a stack, the next piece would attach - IE next
	//prev point is where, in a stack, the previous piece would attach - IE above that one
	[SerializeField] private Vector2 nextPoint = new Vector2(0.0f, 0.0f);
	/// <summary>
	/// Added to the marker's y each time nextPoint is recomputed, which moves where the next block
	/// sits below this one.
	/// </summary>
	[SerializeField] float nextPointYOffset = 0.0f;
	[SerializeField] private Vector2 prevPoint = new Vector2(0.0f, 0.0f);
	/// <summary>
	/// Child markers whose world positions are copied into nextPoint and prevPoint; without them
	/// the points keep their last or serialized values.
	/// </summary>
	[SerializeField] GameObject nextPointObj;
	[SerializeField] GameObject prevPointObj;

	#region components
	[SerializeField] GameObject ActivatedSprite;
	[SerializeField] GameObject DeleteButton;
	[SerializeField] GameObject OpenPropertiesButton;
	#endregion

	//Unity Callbacks
	void Awake() {
		// The manager may be assigned in the inspector; only when it is not is it looked up by
		// object name, and it stays null if none is found.
		if (vslMng == null)
		{
			GameObject temp = GameObject.Find ("vslMng");
			if (temp != null)
			{
				vslMng = temp.GetComponent<VSLManager>();
			}
		}
		RefreshAttachPos ();
	}
	void Start() {
		RefreshAttachPos ();
	}
	void Update() {
		DragUpdate ();
		if (Input.GetMouseButtonUp (0)) {
			MouseUp();
		}
		// A palette block starts the clone-and-drag path while the button is held after its press
		// frame, but only if the manager reports that nothing else took the click.
		if (isPrototype && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && !vslMng.CheckForClickedObj()) {
			MouseDown();
		}
	}

	/// <summary>
	/// Handles a click on the frame the button goes down, and returns true once some block has
	/// taken it. Checks run in order: a loop's inner chain first, then this block's properties
	/// button, its delete button, its body, and finally the rest of the chain below, one block at a
	/// time.
	/// </summary>
	public bool ManualUpdate() {
		if(Input.GetMouseButtonDown(0))
		{
			LoopObj loopComponent = GetComponent<LoopObj>();
			if((loopComponent != null) && loopComponent.isObjectAttached() && loopComponent.getAttachedObj().ManualUpdate())
			{
				return true;
			}
			if(DetectProperties())
			{
				return true;
			}
			if(DetectDelete())
			{
				return true;
			}
			if(MouseDown())
			{
				return true;
			}
			else if(nextObj != null)
			{
				return nextObj.ManualUpdate();
			}
		}
		return false;
	}

	#region getter setters
	//refresh the locations of the next and prev attach points
	//our use for less than local (0, 0)
	//due to the fact that our scripts modify the transform.position value, not, localPosition
	public void RefreshAttachPos() {
		// World positions are used, not local ones, so the points stay right after the block is
		// moved through transform.position.
		if (nextPointObj)
		{
			nextPoint.x = nextPointObj.transform.position.x;
			nextPoint.y = nextPointObj.transform.position.y + nextPointYOffset;
		}
		if (prevPointObj)
		{
			prevPoint.x = prevPointObj.transform.position.x;
			prevPoint.y = prevPointObj.transform.position.y;
		}
		LoopObj loopComponent = GetComponent<LoopObj>();
		if(loopComponent != null)
		{
			loopComponent.RefreshLoopAttachPos();
		}
	}
	public void setDragOffset(Vector2 offsetIn) {
		dragOffset = offsetIn;
	}
	/// <summary>
	/// Recomputes nextPoint at once but leaves the attached next block in place; UpdateNextObjPos
	/// must be called to move it.
	/// </summary>
	public void setNextPointYOffset(float yIn) {
		nextPointYOffset = yIn;
		if (nextPointObj)
		{
			nextPoint.x = nextPointObj.transform.position.x;
			nextPoint.y = nextPointObj.transform.position.y + nextPointYOffset;
		}
	}
	#endregion

	#region programming modes - selection/activation, and deletion
	/// <summary>
	/// Palette blocks cannot be selected. Without a properties button, the edit fields are filled
	/// straight away instead of waiting for that button to be clicked.
	/// </summary>
	public void SelectThis() {
		if (isPrototype) {
			return;
		}

		if (vslMng) {
			vslMng.SelectObject(this);
		}
		isSelected = true;
		if (ActivatedSprite)
		{
			ActivatedSprite.SetActive(true);
		}
		if (OpenPropertiesButton)
		{
			OpenPropertiesButton.SetActive(true);
		}
		else
		{
			vslMng.PopulateEditFields();
		}
	}
	/// <summary>
	/// Clears the selection on this block and every block below it.
	/// </summary>
	public void DeselectAll() {
		isSelected = false;
		if (ActivatedSprite)
		{
			ActivatedSprite.SetActive(false);
		}
		if (OpenPropertiesButton)
		{
			OpenPropertiesButton.SetActive(false);
		}
		if (nextObj) {
			nextObj.DeselectAll ();
		}
	} 
	/// <summary>
	/// isAuto is cleared before Done so that stopping does not start the next block; the same stop
	/// then runs down the whole chain, including any loop.
	/// </summary>
	public void StopAll() {
		isAuto = false;
		Done ();
		LoopObj loopComp = GetComponent<LoopObj> ();
		if (loopComp) {
			loopComp.StopLoop();
		}
		if (nextObj) {
			nextObj.StopAll();
		}
	}
	/// <summary>
	/// Casts a ray from the mouse through the manager's camera against only the delete button's
	/// collider; a hit closes the properties panel and removes this block, relinking its
	/// neighbours.
	/// </summary>
	public bool DetectDelete() {
		if(isPrototype)
		{
			return false;
		}
		
		if(!DeleteButton)
		{
			return false;
		}
		
		if(!DeleteButton.GetComponent<Collider>())
		{
			return false;
		}
		
		Vector3 mouseLoc = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f);
		
		Camera temp = vslMng.getCamera();
		if (temp == null) {
			Debug.LogError("Camera not found!");
			return false;
		}

		Ray ray = temp.ScreenPointToRay(mouseLoc);
		RaycastHit hit = new RaycastHit ();
		
		if (DeleteButton.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)) {
			if(debug)
			{
				Debug.Log("object delete command for: " + gameObject.name);
			}
			vslMng.CloseProperties();
			DeleteObj();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same ray test as DetectDelete, but only a selected placed block reacts, and a hit fills the
	/// manager's edit fields.
	/// </summary>
	public bool DetectProperties() {
		if(isPrototype)
		{
			return false;
		}

		if(!isSelected)
		{
			return false;
		}
		
		if(!OpenPropertiesButton)
		{
			return false;
		}
		
		if(!OpenPropertiesButton.GetComponent<Collider>())
		{
			return false;
		}
		
		Vector3 mouseLoc = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f);
		
		Camera temp = vslMng.getCamera();
		if (temp == null) {
			Debug.LogError("Camera not found!");
			return false;
		}
		
		Ray ray = temp.ScreenPointToRay(mouseLoc);
		RaycastHit hit = new RaycastHit ();
		
		if (OpenPropertiesButton.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)) {
			if(debug)
			{
				Debug.Log("object properties command for: " + gameObject.name);
			}
			vslMng.PopulateEditFields();
			return true;
		}
		return false;
	}
	#endregion
	#region run-time operations - be called go through script, and get done
	//these are some methods for other computations to talk to us
	//selfcall - trigger an object to run - and set its done callback
	public void SelfCall(VSLObject callerIn, string callbackFuncIn) {
		// Runs this block once and then reports back to callerIn instead of going on down the
		// chain.
		isActivated = true;
		isAuto = false;
		caller = callerIn;
		callbackFunc = callbackFuncIn;
		if (ActivatedSprite) {
			ActivatedSprite.SetActive(true);
		}

		CallCommon ();

	}
	//same as selfcall, but automatically configures to call the next objct
	public void AutoCall() {
		// Runs this block and, through Done, each next block in turn.
		isActivated = true;
		isAuto = true;
		if (ActivatedSprite) {
			ActivatedSprite.SetActive(true);
		}
		CallCommon ();
	}
	/// <summary>
	/// Hands the run to the first behaviour component found, in the order wait, action, if/else,
	/// loop, start, debug. Each handler returns without calling Done, so the block stays active
	/// until Done is called. A start block, or a block with none of these components, finishes at
	/// once.
	/// </summary>
	private void CallCommon() {
		WaitObj waitComp = GetComponent<WaitObj> ();
		if (waitComp != null) {
			waitComp.StartWait();
			return;
		}

		ActionObj actionComp = GetComponent<ActionObj> ();
		if (actionComp != null) {
			actionComp.StartAction();
			return;
		}

		IfElseObj ifElseComp = GetComponent<IfElseObj> ();
		if (ifElseComp != null) {
			ifElseComp.StartIfElse();
			return;
		}

		LoopObj loopComp = GetComponent<LoopObj> ();
		if (loopComp != null) {
			loopComp.StartLoop();
			return;
		}

		StartPoint startComp = GetComponent<StartPoint> ();
		if (startComp != null) {
			Done();
			return;
		}

		DebugObj debugComp = GetComponent<DebugObj> ();
		if (debugComp != null) {
			debugComp.StartDebug();
			return;
		}

		Done ();
		return;
	}
	//returns if the object is running
	public bool GetActive() {
		// True from SelfCall or AutoCall until Done.
		return isActivated;
	}
	//Done - called to let something know we're done running
	public void Done() {
		// The guard makes repeated calls harmless, so a second Done cannot start the next block
		// twice.
		if (!isActivated) {
			return;
		}
		isActivated = false;
		if (ActivatedSprite) {
			ActivatedSprite.SetActive (false);
		}
		if (isAuto) {
			//actions are done, call the next obj
			if(nextObj != null)
			{
				// The next block takes over with isAuto set, so the run goes on until a block with
				// no nextObj.
				nextObj.AutoCall();
			}
		} else {
			if (caller) {
				// A null or empty callback name calls the caller's Callback, which does nothing.
				// Any other name is sent to the caller's components with SendMessage.
				if(callbackFunc == null)
				{
					caller.Callback();
				}
				else if(callbackFunc == string.Empty)
				{
					caller.Callback();
				}
				else
				{
					caller.SendMessage(callbackFunc);
				}
			}
		}
	}
	/// <summary>
	/// Default target for callbacks with no name; receiving it does nothing.
	/// </summary>
	public void Callback() {
	}
	#endregion

	#region saving and loading
	//grabs the save data for STP and this object - calls next
	public string GenerateSaveData(string dataIn) {
		// Appends this block's line and then the lines of every block below it to dataIn, and
		// returns the result. Only the first component found adds its Save text, in the order
		// start, action, else, if/else, loop, wait, debug.
		StartPoint startComp = null;
		ActionObj actionComp = null;
		ElseObj elseComp = null;
		IfElseObj ifElseComp = null;
		LoopObj loopComp = null;
		WaitObj waitComp = null;
		DebugObj debugComp = null;

		if (dataIn == null) {
			dataIn = string.Empty;
		}

		if (null != (startComp = GetComponent<StartPoint>())) {
			dataIn += startComp.Save();
		} else 
		if (null != (actionComp = GetComponent<ActionObj>())) {
			dataIn += actionComp.Save();
		} else 
		if (null != (elseComp = GetComponent<ElseObj>())) {
			dataIn += elseComp.Save();
		} else 
		if (null != (ifElseComp = GetComponent<IfElseObj>())) {
			dataIn += ifElseComp.Save();
		} else 
		if (null != (loopComp = GetComponent<LoopObj>())) {
			dataIn += loopComp.Save();
		} else 
		if (null != (waitComp = GetComponent<WaitObj>())) {
			dataIn += waitComp.Save();
		} else 
		if (null != (debugComp = GetComponent<DebugObj>())) {
			dataIn += debugComp.Save();
		}
		// Every line ends with ",x,y" for the world position, written in the invariant culture so
		// a decimal point is always '.'.
		dataIn += "," + gameObject.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + gameObject.transform.position.y.ToString(CultureInfo.InvariantCulture);
		// A loop's (or an if's) inner chain follows on the lines between "{" and "}".
		LoopObj inner = GetComponent<LoopObj>();
		if (inner != null && inner.isObjectAttached()) {
			// A loop block with a chain inside writes that chain between its own line and the next
			// block. For a loop holding one action and followed by a wait, the output is loop
			// line, "{", action line, "}", wait line, each on its own line.
			dataIn = inner.getAttachedObj().GenerateSaveData(dataIn + "\n{\n") + "\n}";
		}

		if (nextObj != null) {
			dataIn += "\n";
			dataIn = nextObj.GenerateSaveData(dataIn);
		}

		return dataIn;
	}
	//requires an object newly instantiated from the obj pool
	public void RestoreSaveData(string dataIn) {
		// Rebuilds the chain from text made by GenerateSaveData. The first data line loads into
		// this block, and each later line creates a new block through the manager. firstObj holds
		// the block the next one attaches to.
		string[] lineByLine = dataIn.Split (new char[]{'\n'});

		VSLObject currentObj = GetComponent<VSLObject> ();
		VSLObject firstObj = currentObj;
		string[] attributes;

		//if this is the first object we are loading, then it's the current object
		bool firstLoop = true;
		// The blocks whose inner chain is being read, and the loop the next block goes into.
		Stack<VSLObject> outer = new Stack<VSLObject>();
		LoopObj intoLoop = null;

		foreach (string lineIn in lineByLine) {
			if (string.IsNullOrEmpty(lineIn))
			{
				continue;
			}

			attributes = lineIn.Split(new char[]{','});
			if (string.IsNullOrEmpty(attributes[0]))
			{
				continue;
			}
			if (attributes[0] == "{") {
				// The block just read owns the inner chain; it is saved so that "}" can return to
				// it, and the next data line goes into its loop.
				outer.Push(firstObj);
				intoLoop = firstObj.GetComponent<LoopObj>();
				continue;
			}
			if (attributes[0] == "}") {
				// Going back to the loop block means the line after "}" attaches below the loop,
				// not below the last inner block.
				firstObj = outer.Pop();
				continue;
			}

			if(!firstLoop)
			{
				// A name the manager cannot build gives null, and the line is skipped without
				// moving firstObj.
				currentObj = vslMng.CreateNewVSLObjFromString(attributes[0]);
			}
			if(currentObj == null) {
				continue;
			}

			switch (attributes[0]) {
			case "StartPoint":
				StartPoint sp = currentObj.GetComponent<StartPoint>();
				if(sp != null)
				{
					sp.Load(lineIn);
				}
				Debug.Log ("StartPoint " + attributes[1]);
				break;
			case "ActionObj":
				ActionObj ap = currentObj.GetComponent<ActionObj>();
				if(ap != null)
				{
					ap.Load(lineIn);
				}
				Debug.Log ("ActionObj " + attributes[1] + " " + attributes[2]);
				break;
			case "IfElseObj":
				IfElseObj iep = currentObj.GetComponent<IfElseObj>();
				if(iep != null)
				{
					iep.Load(lineIn);
				}
				Debug.Log ("IfElseObj " + attributes[1]);
				break;
			case "LoopObj":
				LoopObj lp = currentObj.GetComponent<LoopObj>();
				if(lp != null)
				{
					lp.Load(lineIn);
				}
				Debug.Log ("LoopObj " + attributes[1]);
				break;
			case "WaitObj":
				WaitObj wp = currentObj.GetComponent<WaitObj>();
				if(wp != null)
				{
					wp.Load(lineIn);
				}
				Debug.Log ("WaitObj " + attributes[1]);
				break;
			case "DebugObj":
				DebugObj dp = currentObj.GetComponent<DebugObj>();
				if(dp != null)
				{
					dp.Load(lineIn);
				}
				Debug.Log ("DebugObj " + attributes[1]);
				break;
			case "ElseObj":
				currentObj.GetComponent<ElseObj>().Load(lineIn);
				break;
			default:
				Debug.LogError("Unknown Obj - " + attributes[0]);
				break;
			}

			//firstLoop dictates whether this script is part of
			//the currentObj or is part of a created object from the pool
			//
			//for the first loop, instead we just want to have VSLMng
			//attach the object loaded by the initial call
			if (intoLoop != null) {
				// Traced with "LoopObj...", "{", "ActionObj...", "}", "WaitObj...": the action
				// goes into the loop's inner list, the "}" pops back to the loop, and the wait is
				// then attached as the loop's next block.
				intoLoop.AttachList(currentObj);
			} else if (!firstLoop) {
				firstObj.AttachNextObj(currentObj);
			}
			// The loop target is used once, so only the first block after "{" goes into the loop;
			// later inner blocks chain below that first one.
			intoLoop = null;
			firstObj.UpdateNextObjPos ();

			firstObj = currentObj;
			firstLoop = false;
		}
	}
	#endregion

	#region attaching and detaching
	//attach to the bottom of the stack
	public void AttachNextObj(VSLObject newObj) {
		// Puts newObj directly below this block. If a next block already exists, it is moved below
		// newObj, so newObj is inserted instead of the chain being replaced. Palette blocks are
		// ignored on either side.
		if (isPrototype) {
			return;
		}
		RefreshAttachPos ();
		if (newObj != null && newObj.isPrototype) {
			return;
		}
		if (nextObj == null) {
			if(debug) {
				Debug.Log ("Next obj doesn't exist, attaching new obj");
			}
			nextObj = newObj;
			if(nextObj != null)
			{
				if(debug) {
					Debug.Log ("Updating position of next obj to x:" + nextPoint.x +" y:"+nextPoint.y);
				}
				// setPrevObj also takes the attached block off the manager's list of chain heads.
				nextObj.setPrevObj(GetComponent<VSLObject>());
				//nextPoint is used here because we want to offset the attachment to be as high as
				//the blockly style yoke.
				nextObj.transform.position = new Vector3(nextPoint.x, nextPoint.y, nextObj.transform.position.z);
			}
			return;
		}
		// Attaching a block below itself would make it its own next; the link is cleared instead,
		// which cuts the old next block off.
		if (newObj != null && newObj.gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
			newObj = null;
		}
		if(newObj != null)
		{
			// Recursion puts the old next block, and so the rest of the chain, under newObj before
			// newObj is linked here.
			newObj.AttachNextObj(nextObj);
		}
		nextObj = newObj;
		if (nextObj == null) {
			return;
		}
		if(debug) {
			Debug.Log ("Updating position of next obj to x:" + nextPoint.x +" y:"+nextPoint.y);
		}
		nextObj.setPrevObj (GetComponent<VSLObject> ());
		nextObj.transform.position = new Vector3 (nextPoint.x, nextPoint.y, nextObj.transform.position.z);
	}
	//sets the next without attaching de facto
	public void setNextObj(VSLObject newObj) {
		// Only the link changes: the block does not move and the manager is not told.
		if (isPrototype) {
			return;
		}
		nextObj = newObj;
	}
	//sets prev without doing any attaching shenanigans
	public void setPrevObj(VSLObject newObj) {
		// Keeps the manager's group list equal to the chain heads: a block that gets a previous
		// link is removed, and one that loses it is added.
		if (isPrototype) {
			return;
		}
		prevObj = newObj;
		if (vslMng) {
			if(prevObj != null) {
				vslMng.DeleteVSLGroupLink(this);
			} else {
				vslMng.AddVSLGroup(this);
			}
		}
	}
	public VSLObject getPrevObj() {
		return prevObj;
	}
	//attach to the top of the stack
	public void AttachPrevObj(VSLObject newObj) {
		// Puts newObj directly above this block, or with null detaches this block from what was
		// above it. An existing previous block is moved above newObj, so newObj is inserted
		// between them. Attaching a block to itself counts as null.
		if (isPrototype) {
			return;
		}

		if (newObj != null && newObj.isPrototype) {
			return;
		}
		if(debug) {
			Debug.Log ("AttachPreObj called");
		}
		if (newObj == null) {
			vslMng.AddVSLGroup(this);
		}
		//if caller is about to attach a reference to itself, then stop it
		if (newObj != null && newObj.gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
			newObj = null;
		}

		if (prevObj == null) {
			prevObj = newObj;
			if(prevObj != null)
			{
				prevObj.setNextObj(this);
				// The block above is moved so that its marker matches this block's prevPoint, and
				// this block stops being a chain head.
				prevObj.transform.position = new Vector3(prevPoint.x, prevPoint.y, prevObj.transform.position.z);
				vslMng.DeleteVSLGroupLink(this);
			}
			return;
		}

		if (newObj == null) {
			// Detaching clears the old previous block's next link, so the chain splits here.
			prevObj.setNextObj(null);
		}
		if (newObj != null) {
			newObj.AttachPrevObj (prevObj);
		}
		prevObj = newObj;
		if (prevObj == null) {
			return;
		}
		prevObj.setNextObj(this);
		prevObj.transform.position = new Vector3(prevPoint.x, prevPoint.y, prevObj.transform.position.z);
		if(debug) {
		Debug.Log ("About to delete current obj from VSLMng");
		}
		vslMng.DeleteVSLGroupLink(this);
	}

	//attaches depending on pointIn's value
	public void AttachObj(VSLObject newObj, Vector2 pointIn) {
		// Chooses the link from the point returned by DetectAttachPoint. Both points are rounded
		// with Convert.ToInt32, which rounds to the nearest whole number, ties to even, so 99.6
		// and 100.4 both give 100 and count as equal. The loop point is checked first, then
		// prevPoint, and any other point means the next link.
		if (debug) {
			Debug.Log("Started AttachObj function");
		}
		LoopObj loopPoint = GetComponent<LoopObj> ();
		if(loopPoint != null)
		{
			Vector2 loopVector = loopPoint.getLoopAttachPos();
			//hacky way of comparing floating point values
			if(System.Convert.ToInt32(loopVector.x) == System.Convert.ToInt32(pointIn.x) &&
			   System.Convert.ToInt32(loopVector.y) == System.Convert.ToInt32(pointIn.y))
			{
				if (debug) {
					Debug.Log("Branched to AttachLoopPoint");
				}
				loopPoint.AttachList(newObj);
				return;
			}
		}

		//hacky way of comparing floating point values
		if (System.Convert.ToInt32(prevPoint.x) == System.Convert.ToInt32(pointIn.x) &&
		    System.Convert.ToInt32(prevPoint.y) == System.Convert.ToInt32(pointIn.y)) {
			if (debug) {
				Debug.Log("Branched to AttachPrevPoint");
			}
			AttachPrevObj (newObj);
		}
		else
		{
			if (debug) {
				Debug.Log("Branched to AttachNextPoint");
			}
			AttachNextObj (newObj);
		}

	}

	/// <summary>
	/// Closes the gap in the chain before the block is destroyed: the block above takes this
	/// block's next, or the next block becomes a new head.
	/// </summary>
	public void DeleteObj() {
		if (prevObj != null) {
			prevObj.setNextObj (null);
			prevObj.AttachNextObj (nextObj);
		} else if (nextObj != null) {
			nextObj.AttachPrevObj (null);
		}
		vslMng.DeleteVSLGroupLink (this);
		Destroy (gameObject);
	}
	/// <summary>
	/// Deletes from the end of the chain backwards, so each block has no next when it is removed.
	/// Unity destroys objects at the end of the frame, so the links stay usable during the walk.
	/// </summary>
	public void DeleteAll() {
		if (nextObj != null) {
			nextObj.DeleteAll();
		}
		DeleteObj ();
	}

	#endregion

	#region touch functions
	/// <summary>
	/// Returns true when the mouse ray hits this block's collider. A palette block clones itself
	/// into the manager's canvas and starts the clone dragging. A placed block is selected, records
	/// its drag offset, is detached from the block above, and becomes its own chain head, carrying
	/// the blocks below it.
	/// </summary>
	public bool MouseDown() {
		if (!gameObject) {
			return false;
		}
		if (!gameObject.GetComponent<Collider>()) {
			return false;
		}
		if (! vslMng) {
			return false;
		}
		if (!vslMng.GetComponent<Collider>()) {
			return false;
		}
		
		Vector3 mouseLoc = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f);

		Camera temp = vslMng.getCamera();
		if (temp == null) {
			Debug.LogError("Camera not found!");
			return false;
		}

		Ray ray = temp.ScreenPointToRay(mouseLoc);
		RaycastHit hit = new RaycastHit ();

		if (gameObject.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)) {
			if(debug)
			{
				Debug.Log ("raycast detected at position x:" + hit.point.x + " y:" + hit.point.y);
			}
			if (isPrototype) {
				GameObject tempGameObject = (GameObject)Instantiate(gameObject, gameObject.transform.position, Quaternion.identity);
				VSLObject tempObject = tempGameObject.GetComponent<VSLObject>();
				vslMng.AddVSLGroup(tempObject);
				tempObject.isPrototype = false;
				tempObject.isDragging = true;
				tempObject.setDragOffset(new Vector2(0.0f, 0.0f));
				tempObject.transform.SetParent (vslMng.gameObject.transform);
				tempObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				// The static counter is shared by every block, so each clone gets a different
				// number after the name that Instantiate gives it.
				tempObject.gameObject.name = tempObject.gameObject.name + System.Convert.ToString(nameIncrement);
				++nameIncrement;
				// The clone runs its own MouseDown so that it is selected and detached on the same
				// frame, and the manager is then told that the click was taken.
				tempObject.MouseDown();
				vslMng.SetObjectClicked();
				return true;
			}
			isDragging = true;
			SelectThis();
			if(vslMng.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)){
				dragOffset = new Vector2(gameObject.transform.position.x - hit.point.x, gameObject.transform.position.y - hit.point.y);
			}
			else{
				dragOffset = new Vector2(0.0f, 0.0f);
			}
			AttachPrevObj (null);
			vslMng.AddVSLGroup(this);
			return true;
		} else {
			isDragging = false;
		}
		return false;
	}
	
	/// <summary>
	/// Ends a drag. The manager searches for an attach point near this block's position; with none
	/// it runs its loop checks, and a result that is this block itself is ignored. Otherwise the
	/// target attaches this block, and the chain below is moved to match.
	/// </summary>
	public void MouseUp () {
		if (!isDragging) {
			return;
		}
		isDragging = false;
		if (vslMng == null) {
			return;
		}
		if (prevObj == null) {
			vslMng.AddVSLGroup(this);
		}
		VSLObject resultObj = null;
		Vector2 newPoint = new Vector2 (0.0f, 0.0f);
		if(debug)
			{
				Debug.Log("About to call FindAttachPoint");
			}
		newPoint = vslMng.FindAttachPoint ((Vector2)gameObject.transform.position, ref resultObj, this);
		if (resultObj == null) {
			vslMng.checkAllLoops();
			return;
		}
		if (resultObj.gameObject.GetInstanceID () == gameObject.GetInstanceID()) {
			return;
		}
		resultObj.AttachObj (this, newPoint);
		UpdateNextObjPos ();
	}
	
	public void DragUpdate() {
		// Project impossibly far away screen coordinates at a 90 degree angle back to the floor or whatever gridspace.
		if (!isDragging) {
			return;
		}
		Vector3 mouseLoc = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f);
		Camera temp = vslMng.getCamera();
		if (temp == null) {
			Debug.LogError("Camera not found!");
			return;
		}
		Ray ray = temp.ScreenPointToRay(mouseLoc);
		RaycastHit hit = new RaycastHit ();
		if(vslMng.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity)){
			// Follows the mouse over the manager's collider, keeping the grab offset. z is set one
			// unit below the hit point's z, and the blocks below move along with it.
			gameObject.transform.position = new Vector3(hit.point.x + dragOffset.x, hit.point.y + dragOffset.y, hit.point.z - 1.0f);		
		}
		UpdateNextObjPos ();
	}
	#endregion
	/// <summary>
	/// Puts each block in the chain at its previous block's nextPoint, recursing down to the end;
	/// loop blocks also rearrange their inner list first.
	/// </summary>
	public void UpdateNextObjPos() {
		LoopObj loopPoint = GetComponent<LoopObj> ();
		if (loopPoint != null) {
			loopPoint.RefreshObjList();
		}

		if (nextObj == null) {
			return;
		}
		if (nextPointObj) {
			nextPoint.x = nextPointObj.transform.position.x;
			nextPoint.y = nextPointObj.transform.position.y + nextPointYOffset;
		}
		nextObj.transform.position = new Vector3(nextPoint.x, nextPoint.y, nextObj.transform.position.z);
		nextObj.UpdateNextObjPos();
	}
	
	//this function is called on the object we are making a connection too
	// example - the button in the bottom left has been dragged to the action in the middle
	// result object = action, pointin = bottom left button's position
	public Vector2 DetectAttachPoint(Vector2 pointIn, ref VSLObject resultObj) {
		// Looks for a snap point near pointIn, starting at the end of this chain and working back
		// toward this block, so deeper blocks win. This block then checks its free loop point,
		// next point, previous point and attachPoints, in that order. For example, with nextPoint
		// at (100,50), pointIn at (125,85) is within 30 and 40, so it matches. With no match,
		// resultObj stays null and (-1,-1) is returned.
		if (debug) {
			Debug.Log("Called DetectAttachPoint");
		}
		resultObj = null;
		Vector2 returnPoint = new Vector2 (-1.0f, -1.0f);
		//first we want to see if we fit into anything thats below us
		//because otherwise when we attach to someone else... its going to have been already attached
		//to us, and the other object will intercept the attach call, and run through their next chain
		
		if (nextObj != null && nextObj.gameObject.GetInstanceID() != gameObject.GetInstanceID()) {
			returnPoint = nextObj.DetectAttachPoint (pointIn, ref resultObj);
		}
		if (resultObj != null) {
			return returnPoint;
		}
		
		LoopObj loopPoint = GetComponent<LoopObj> ();
		if (loopPoint != null && !loopPoint.isObjectAttached()) {
			Vector2 tempLoopVector = loopPoint.getLoopAttachPos();
			if(debug) {
				Debug.Log ("Trying attach point at: x:" + pointIn.x + " y:" + pointIn.y + " for loop point x:" + tempLoopVector.x + " y:" + tempLoopVector.y);
			}
			if(tempLoopVector.x - attachBoxDimensions.x <= pointIn.x && tempLoopVector.x + attachBoxDimensions.x >= pointIn.x) {
				if(debug)
				{
					Debug.Log ("passed X test for finding loop attach point");
				}
				if(tempLoopVector.y - attachBoxDimensions.y <= pointIn.y && tempLoopVector.y + attachBoxDimensions.y >= pointIn.y) {
					if(debug)
					{
						Debug.Log("Attach point detected for loop!  Starting attachment operations...");
					}
					returnPoint = new Vector2(tempLoopVector.x, tempLoopVector.y);
					resultObj = this;
					return returnPoint;
				}
			}
		}

		//refresh the position of the points
		if(nextPointObj)
		{
			nextPoint.x = nextPointObj.transform.position.x;
			nextPoint.y = nextPointObj.transform.position.y + nextPointYOffset;
		}
		if (prevPointObj) 
		{
			prevPoint.x = prevPointObj.transform.position.x;
			prevPoint.y = prevPointObj.transform.position.y;
		}
		
		if (debug) {
			Debug.Log ("Trying attach point at: x:" + pointIn.x + " y:" + pointIn.y + " for next point x:" + nextPoint.x + " y:" + nextPoint.y);
		}
		if (debug) {
			Debug.Log ("Trying attach point at: x:" + pointIn.x + " y:" + pointIn.y + " for prev point x:" + prevPoint.x + " y:" + prevPoint.y);
		}
		
		if (nextPoint.x - attachBoxDimensions.x <= pointIn.x &&
		    nextPoint.x + attachBoxDimensions.x >= pointIn.x) {
			if(debug)
			{
				Debug.Log ("passed X test for finding next attach point");
			}
			if(nextPoint.y - attachBoxDimensions.y <= pointIn.y &&
			   nextPoint.y + attachBoxDimensions.y >= pointIn.y) {
				if(debug)
				{
					Debug.Log("Attach point detected for next!  Starting attachment operations...");
				}
				resultObj = this;
				returnPoint = new Vector2(nextPoint.x, nextPoint.y);
				return returnPoint;
			}
		}

		if (prevPoint.x - attachBoxDimensions.x <= pointIn.x &&
		    prevPoint.x + attachBoxDimensions.x >= pointIn.x &&
		    prevPoint.y - attachBoxDimensions.y <= pointIn.y &&
		    prevPoint.y + attachBoxDimensions.y >= pointIn.y) {
			if(debug)
			{
				Debug.Log("Attach point detected for pref!  Starting attachment operations...");
			}
			resultObj = this;
			returnPoint = new Vector2(prevPoint.x, prevPoint.y);
			return returnPoint;
		}
		
		if (attachPoints != null) {
			for (int i = 0; i < attachPoints.Length; ++i) {
				if(attachPoints[i].x - attachBoxDimensions.x <= pointIn.x &&
				   attachPoints[i].x + attachBoxDimensions.x >= pointIn.x &&
				   attachPoints[i].y - attachBoxDimensions.y <= pointIn.y &&
				   attachPoints[i].y + attachBoxDimensions.y >= pointIn.y) {
					resultObj = this;
					returnPoint = new Vector2(attachPoints[i].x, attachPoints[i].y);
					return returnPoint;
				}
			}
		}
		return returnPoint;
	}
	
	//returns an object, see function
	//mimics start, the calling function will initialize objList, then call this, the overloaded function, on STP
	public VSLObject[] getObjectArray() {
		// Returns this block and every block below it, in chain order; inner loop chains are not
		// included.
		List<VSLObject> returnArray = null;
		getObjectList (ref returnArray);
		return returnArray.ToArray ();
	}

	public void getObjectList(ref List<VSLObject> objList) {
		if (objList == null) {
			objList = new List<VSLObject>();
		}
		objList.Add (this);
		if (nextObj != null) {
			nextObj.getObjectList (ref objList);
		}
	}
	/// <summary>
	/// Has each loop block in the chain check whether its inner chain has been dragged away.
	/// </summary>
	public void CheckAllForLoopAttachments() {
		LoopObj loopComp = GetComponent<LoopObj> ();
		if (loopComp != null) {
			loopComp.CheckForDetach();
		}
		if (nextObj != null) {
			nextObj.CheckAllForLoopAttachments();
		}
	}

	//Name Incrementer
	private static int nameIncrement = 0;
}
