/*
 * Loads window prefabs from Resources under "UI/", keeps one instance per name in loadedWindows,
 * and opens them either at once or through displayQueue. GetWindow is the shared lookup: it
 * returns the cached instance whose GameObject name matches, or instantiates and registers a new
 * one. A queued window opens only while no open window counts toward showingUI, and ClosedWindow
 * recomputes that flag and opens the next queued entry. OnDestroy runs ReleaseAtlases, which
 * destroys every loaded window and clears atlases on all sprites in the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using GameplayControllers;
using SpinBrush;
using AvilsLib;

/**
	* UIManager is responsible for loading and displaying UI uniquely,
	* and for destroying loaded UI if told to do so.
	*/
public class LiteUIManager : MonoBehaviour {
	public interface IWindow{
		void Open();
		void Close();
	}

	public delegate void OnFinishedDestroyingWindows();

	public OnFinishedDestroyingWindows onFinishedWindowDestroy;
	public string openOnStart = string.Empty;

	private bool showingUI;

	/// <summary>
	/// Entries can become null after ReleaseAtlases, which nulls slots without removing them;
	/// GetExistingWindow and CheckIfShowingUI skip null entries.
	/// </summary>
	protected List<ADisplayWindow> loadedWindows = new List<ADisplayWindow>();
	private List<ADisplayWindow> displayQueue = new List<ADisplayWindow>();
	private List<ADisplayWindow> openWindows = new List<ADisplayWindow>();

	public bool IsShowingUI(){
		return showingUI;
	}

	protected void Start(){
		// A non-empty openOnStart goes through the queue, so it waits if a counted window is
		// already showing.
		if(openOnStart != string.Empty){
			OpenUIThroughDisplayQueue(openOnStart);
		}
	}

	public void ShowError(string errorMessage){
		// The cast requires the "ErrorWindow" prefab's ADisplayWindow to be an ErrorWindowUI;
		// otherwise it throws InvalidCastException.
		ErrorWindowUI errorWindow = (ErrorWindowUI)OpenUIImmediately("ErrorWindow");
		errorWindow.ShowError(errorMessage);
	}

	//Open the last window that had this ID
	public ADisplayWindow ReopenPreviousWindow(string uiPrefabName){
		ADisplayWindow foundWind = GetWindow(uiPrefabName);
		ReopenWindow(foundWind);
		return foundWind;
	}

	private void ReopenWindow(ADisplayWindow myWindow){
		myWindow.OpenWithReversedClose();
		AddToOpenWindowsAndRemoveFromQueue(myWindow);
	}

	/**
	 * Loads the UI from the resource and displays it.
	 */
	public ADisplayWindow OpenUIThroughDisplayQueue(string uiPrefabName){
		//check if this window was loaded already.
		ADisplayWindow foundWind = GetWindow(uiPrefabName);

		Resources.UnloadUnusedAssets( );//clean up old resources
		// The window is instantiated now even when it only joins the queue, so its instance can be
		// returned to the caller.
		AddToDisplayQueueAndShowNext(foundWind);
		return foundWind;
	}

	public ADisplayWindow OpenUIImmediately(string uiPrefabName){
		//check if this window was loaded already.
		ADisplayWindow foundWind = GetWindow(uiPrefabName);
		// Bypasses the queue; if the window was also waiting in displayQueue, it is removed from
		// there.
		OpenDisplayWindow(foundWind);
		return foundWind;
	}

	public ADisplayWindow CloseAllUIAndOpen(string uiPrefabName){
		CloseAllWindows();

		ADisplayWindow foundWind = GetWindow(uiPrefabName);
		OpenDisplayWindow(foundWind);
		return foundWind;
	}

	private void CloseAllWindows(){
		for(int i = 0; i < loadedWindows.Count; i++){
			if(loadedWindows[i].IsOpen()){
				loadedWindows[i].CloseWithoutTween();
			}
		}
	}

	private ADisplayWindow GetWindow(string uiPrefabName){
		ADisplayWindow foundWind = GetExistingWindow(uiPrefabName);
		if(foundWind == null){
			foundWind = LoadNewWindow(uiPrefabName);
		}
		return foundWind;
	}

	private ADisplayWindow GetExistingWindow(string uiPrefabName){
		ADisplayWindow foundWind = null;
		//check if this window was loaded already.
		for(int i = 0; i < loadedWindows.Count; i++){
			if(loadedWindows[i] == null){
				continue;
			}
			if(loadedWindows[i].gameObject.name == uiPrefabName){
				foundWind = loadedWindows[i];
			}
		}
		return foundWind;
	}

	private ADisplayWindow LoadNewWindow(string uiPrefabName){
		ADisplayWindow newWindow;

		// The path is "UI/" plus the name, e.g. "ErrorWindow" loads Resources/UI/ErrorWindow; a
		// missing prefab makes Instantiate fail.
		GameObject uiPrefab = Resources.Load("UI/" + uiPrefabName) as GameObject;
		GameObject uiObject = (GameObject)GameObject.Instantiate( uiPrefab );
		uiObject.transform.parent = this.transform;
		uiObject.transform.localScale = Vector3.one;
		uiObject.transform.localPosition = Vector3.zero;
		// Naming the instance after the prefab is what lets GetExistingWindow and ToggleUI find it
		// again.
		uiObject.name = uiPrefabName;

		newWindow = uiObject.GetComponent<ADisplayWindow>();
		loadedWindows.Add(newWindow);
		newWindow.SetUIManager(this);
		return newWindow;
	}

	private void AddToDisplayQueueAndShowNext(ADisplayWindow window){
		// A window that is already queued moves to the front and a new one goes to the back: with
		// queue [A, B], adding B gives [B, A] and adding C gives [A, B, C].
		if(displayQueue.Contains(window)){
			displayQueue.Remove(window);
			displayQueue.Insert(0, window);
		}else{
			displayQueue.Add(window);
		}
		if(!showingUI){
			ShowNextInDisplayQueue();
		}
	}

	private void ShowNextInDisplayQueue(){
		// Refreshes showingUI, then opens only the first non-null entry; the callers check
		// showingUI before calling here.
		CheckIfShowingUI();
		if(displayQueue.Count > 0){
			for(int i = 0; i < displayQueue.Count; i++){
				if(displayQueue[i] != null){
					OpenDisplayWindow(displayQueue[i]);
					break;
				}
			}
		}
	}
		
	private void OpenDisplayWindow(ADisplayWindow window){
		window.Open();
		AddToOpenWindowsAndRemoveFromQueue(window);
	}

	private void AddToOpenWindowsAndRemoveFromQueue(ADisplayWindow window){
		openWindows.Add(window);
		if(!window.excludeFromShowingCheck){
			showingUI = true;
		}
		displayQueue.Remove(window);
	}

	public virtual void HideUI(){
		for(int i = 0; i < loadedWindows.Count; i++){
			loadedWindows[i].GetComponent<ADisplayWindow>().Close();
		}
	}

	public ADisplayWindow ToggleUI(string windowName){
		for(int i = 0; i < loadedWindows.Count; i++){
			// Matches on the transform's name, which is the GameObject name set in LoadNewWindow;
			// if nothing matches, the window is loaded and opened directly.
			if(loadedWindows[i].transform.name == windowName){
				return loadedWindows[i].GetComponent<ADisplayWindow>().ToggleUI();
			}
		}
		return OpenUIImmediately(windowName);
	}

	public void ClosedWindow(ADisplayWindow window){
		// After the window is removed, a queued window opens only if no other counted window is
		// still open.
		openWindows.Remove(window);
		CheckIfShowingUI();
		Resources.UnloadUnusedAssets( );//clean up old resources
		if(!showingUI){
			ShowNextInDisplayQueue();
		}
	}

	//Use this to create items from prefabs in code
	public static GameObject CreateNewItem(GameObject objectToCreate, Transform objectParent){
		GameObject newItem = (GameObject)GameObject.Instantiate(objectToCreate);
		newItem.transform.parent = objectParent.transform;
		newItem.transform.localScale = Vector3.one;
		newItem.transform.localPosition = Vector3.zero;
		newItem.name = objectToCreate.name;
		return newItem;
	}

	public void CloseAllOpenedWindows(){
		for(int i = 0; i < loadedWindows.Count; i++){
			if(loadedWindows[i] != null){
				if(loadedWindows[i].IsOpen()){
					loadedWindows[i].Close();
				}
			}
		}
	}
		
	/// <summary>
	/// Returns the highest UIPanel depth found under the open windows, or under all loaded windows
	/// when checkAllWindows is true; e.g. depths 3, 10 and 5 give 10, and no panels gives 0.
	/// </summary>
	private int GetLargestPanelDepth(bool checkAllWindows = false){
	//return the largets depth in the list of open windows
		List<ADisplayWindow> windowsToCheck = openWindows;
		if(checkAllWindows){
			windowsToCheck = loadedWindows;
		}
		int largetsDepth = 0;
		for(int i = 0; i < windowsToCheck.Count; i++){
			UIPanel[] panelChildren = windowsToCheck[i].transform.GetComponentsInChildren<UIPanel>();
			for(int j = 0; j < panelChildren.Length; j++){
				if(panelChildren[j].depth > largetsDepth){
					largetsDepth = panelChildren[j].depth;
				}
			}
		}
		return largetsDepth;
	}

	private void CheckIfShowingUI(){
		// showingUI becomes true at the first open, non-null window not flagged
		// excludeFromShowingCheck, and false if there is none.
		foreach(ADisplayWindow window in loadedWindows){
			if(window == null){
				continue;
			}
			if(window.excludeFromShowingCheck){
				continue;
			}
			if(window.IsOpen()){
				showingUI = true;
				return;
			}
		}
		showingUI = false;
	}

	public bool IsWindowInQueue(string windowName){
		for(int i = 0; i < displayQueue.Count; i++){
			if(displayQueue[i].name == windowName){
				return true;
			}
		}
		return false;
	}

	public void DestroyedWindow(ADisplayWindow window){
		loadedWindows.Remove(window);
	}

	public void DestroyLoadedWindows(){
		for(int i = 0; i < loadedWindows.Count; i++){
			Destroy(loadedWindows[i].gameObject);
		}
		// The callback fires once and is then cleared, so a later call needs a new subscriber.
		if(onFinishedWindowDestroy != null){
			onFinishedWindowDestroy();
			onFinishedWindowDestroy = null;
		}
	}

	protected void OnDestroy(){
		ReleaseAtlases();
	}

	public void ReleaseAtlases(){
		for(int i = 0; i < loadedWindows.Count; i++){
			if(loadedWindows[i] != null){
				Destroy(loadedWindows[i].gameObject);
				// Slots are set to null instead of removed, so the indices stay valid during the
				// loop.
				loadedWindows[i] = null;
			}
		}
		Resources.UnloadUnusedAssets( );//clean up old resources

		// Clears the atlas reference on every UISprite in the scene, not only on those under this
		// manager.
		UISprite[] allSprites = Object.FindObjectsOfType<UISprite>();
		foreach (UISprite sprite in allSprites)
		{
			sprite.atlas = null;
		}
	}
}
