/*
 * Base for modal panels. Showing one gets a blocking panel from the page manager, can pause time,
 * and locks the parent canvas. It then either sets the animator's hidden flag or falls back to the
 * base show. Subclasses report results through dialogSuccess as a bool plus an object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalDialog : PanelWrapper
{

	public CanvasGroup parentCanvas;
	public Animator animator;
	protected GameObject blockingPanel;
	public EventDispatcher<bool, object> dialogSuccess = new EventDispatcher<bool, object>();

	protected override void InitializePanel() {
		base.InitializePanel();

		animator = GetComponent<Animator>();
	}

	protected override void Disable() {
		Interactable = false;
		Active = false;
		Destroy(blockingPanel);
	}

	public override void Show(bool visible) {
		Show(visible, false);
	}

	public void Show(bool visible, bool pause) {
		if(visible) {
			Active = true;
			Interactable = true;
			blockingPanel = PageManagerSingleton.Instance.GetBlockingPanel(transform);
			if(pause) {
				Time.timeScale = 0.0f;
			}
		}
		else {
			// Hiding restores time and destroys the block only when time is paused; otherwise the
			// block stays until Disable, OnDisable or OnDestroy runs.
			if(Time.timeScale == 0.0f) {
				Time.timeScale = 1.0f;
				Destroy(blockingPanel);
			}
		}

		if(parentCanvas != null) {
			parentCanvas.interactable = !visible;
		}

		if(animator != null) {
			animator.SetBool(IS_HIDDEN, !visible);
		} else {
			base.Show(visible);
		}
	}

	void OnDestroy() {
		Destroy(blockingPanel);
	}

	void OnDisable() {
		Destroy(blockingPanel);
	}

	public GameObject GetBlock() {
		return blockingPanel;
	}
}
