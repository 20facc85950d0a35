/*
 * Caches the ArrowHelper on its parent object in Awake; its pointer enter and exit handlers do
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ArrowSwipeArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	private ArrowHelper m_parentArrow;

	void Awake() {
		m_parentArrow = transform.parent.GetComponent<ArrowHelper>();
	}
	
	public void OnPointerEnter( PointerEventData pEnter ) {
	}
	
	public void OnPointerExit( PointerEventData pExit ) {
	}
}
