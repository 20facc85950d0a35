/*
 * Shows the child objects of slidesParent one at a time and keeps one status sprite per slide,
 * which turns black while its slide is shown and gray once it is left. The next and previous
 * buttons are shown only where there is a slide to move to. ResetToBeginning builds both arrays on
 * first use and must run before NextSlide or PrevSlide. Stepping past the last slide calls
 * onFinishedSlides instead.
 */
using UnityEngine;

public class SlidesWindowUI : MonoBehaviour {
	public delegate void FinishedSlides();

	[SerializeField] private GameObject slideStatusParent;
	private UISprite[] slideStatusDisplays;

	[SerializeField] private GameObject slidesParent;
	private GameObject[] slides;

	private int currentSlideNumber = 0;

	[SerializeField] private GameObject nextBtn;
	[SerializeField] private GameObject prevBtn;

	[SerializeField] private GameObject slideStatusTemp;
	[SerializeField] private UITable slideStatusContainer;

	private bool hasInitSlides;

	public FinishedSlides onFinishedSlides;

	public void NextSlide () {
		// With 3 slides, NextSlide advances from slides 0 and 1; on slide 2 it calls FinishSlides.
		if(currentSlideNumber < slides.Length - 1){
			MarkSlideAsDisabled(currentSlideNumber);
			ShowSlide(currentSlideNumber + 1);
		}else{
			FinishSlides();
		}
	}

	public void PrevSlide(){
		if(currentSlideNumber == 0){
			return;
		}
		MarkSlideAsDisabled(currentSlideNumber);
		ShowSlide(currentSlideNumber -1);
	}

	private void ShowSlide(int slideNumber){
		if(slideNumber == slides.Length - 1){
			nextBtn.SetActive(false);
		}else{
			nextBtn.SetActive(true);
		}
		if(slideNumber == 0){
			prevBtn.SetActive(false);
		}else{
			prevBtn.SetActive(true);
		}
		// Only activates the new slide; callers hide the old one first through
		// MarkSlideAsDisabled.
		slides[slideNumber].SetActive(true);
		slideStatusDisplays[slideNumber].color = Color.black;
		currentSlideNumber = slideNumber;
	}

	private void MarkSlideAsDisabled(int slideNumber){
		Debug.Log("ResettingSlide" + slideNumber);
		slides[slideNumber].SetActive(false);
		slideStatusDisplays[slideNumber].color = Color.gray;
	}
		
	public void ResetToBeginning(){
		if(!hasInitSlides){
			InitSlides();
		}
		if(currentSlideNumber != 0){
			MarkSlideAsDisabled(currentSlideNumber);
		}
		ShowSlide(0);
		gameObject.SetActive(true);
	}

	private void InitSlides(){
		slides = new GameObject[slidesParent.transform.childCount];
		slideStatusDisplays = new UISprite[slides.Length];
		for(int i = 0; i < slidesParent.transform.childCount; i++){
			slides[i] = slidesParent.transform.GetChild(i).gameObject;
		}

		for(int i = 0; i < slides.Length; i++){
			// One status sprite is cloned from slideStatusTemp for each slide, and the table is
			// then repositioned to lay them out.
			GameObject diamond = LiteUIManager.CreateNewItem(slideStatusTemp, slideStatusContainer.transform);
			slideStatusDisplays[i] = diamond.GetComponent<UISprite>();
			diamond.SetActive(true);
		}
		slideStatusContainer.Reposition();
		hasInitSlides = true;
	}

	public void FinishSlides(){
		if(onFinishedSlides!=null){
			onFinishedSlides();
		}
	}
}
