using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Each child is a page placed one width apart; only the current page sits in view, and the others
/// are shifted up out of it.
/// </summary>
public class Carusel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public Button[] buttons = new Button[2]; //add prev and next button
	private Canvas canvas;
	private List<GameObject> windows = new List<GameObject>(); //all windows in game

	private float width; //width of main element
	private float height; //height of main element

	private bool canDrag = true; //can window be dragged?

	public int currentWindow = 0; //current active window
	private int newWindow = 0; //new active window
	private bool slide = false; //indicates if window slide or change
	private bool drag = false; //indicates if window changed by drag
	private float slideSpeed; //some slide speed
	private float SLIDESPEED = 10; //this value selected to make windows change quick on every resolution
	private float oldx; //indicate old x position for drag
	private List<RectTransform> dragingWindowsRt = new List<RectTransform>(); //list of windows that use for drag

	// Use this for initialization
	void Start () {
		//init canvas and get its height and width
		canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		// Page size is taken from the parent rect, so the parent must match the visible area.
		width = transform.parent.gameObject.GetComponent<RectTransform>().rect.width;
		height = transform.parent.gameObject.GetComponent<RectTransform>().rect.height;

		// Integer division: a 1080 px wide screen gives 21 px per frame.
		SLIDESPEED = Screen.width / 50; //sliding speed defined depends of screen resolution to increase performance on low-end devices and make it more smoothly

		//go through every child (it must be only windows)
		int i = 0;
		// Direct children in hierarchy order; that order is the page index.
		foreach(Transform c in GetComponentInChildren<Transform>()){
			c.transform.position = transform.position; //new position must be the same position as carusel

			RectTransform mt = c.GetComponent<RectTransform>(); //get rect transform of window

			//set its left, right, top and bottom positions
			mt.SetLeft(width*i);
			mt.SetRight(-width*i);
			// Hidden pages keep their horizontal slot at width*i and are shifted up by one height.
			if(i != currentWindow){ //if non active window - make it de-active
				mt.SetTop(height);
				mt.SetBottom(-height);
			}else{
				mt.SetLeft(0);
				mt.SetRight(0);
			}
			windows.Add(c.gameObject); //to manage we need all windows, so, we add them to list

			i++;
		}

		checkButtons();

	}

	//call after user begin draging
	public void OnBeginDrag(PointerEventData eventData){

		// oldx is recorded even while dragging is locked, so the next delta starts from the real
		// pointer.
		oldx = eventData.pointerCurrentRaycast.screenPosition.x;
		if(canDrag){
			Debug.Log("draging start");
			prepareForDrag();
		}
	}
	//draging
	public void OnDrag(PointerEventData eventData){
		Debug.Log("draging");
		if(canDrag){					
			foreach(RectTransform r in dragingWindowsRt){
				// Every prepared page moves by the pointer's horizontal screen delta since the
				// last event.
				r.Translate(-oldx + eventData.pointerCurrentRaycast.screenPosition.x, 0, 0);
			}
		}
		oldx = eventData.pointerCurrentRaycast.screenPosition.x;
	}
	//draging end
	public void OnEndDrag(PointerEventData eventData){
		if(!canDrag){
			return;
		}
		// Blocks new drags and page buttons until Update finishes snapping.
		canDrag = false;
		drag = true;
		Debug.Log("draging end");
		RectTransform mt = windows[currentWindow].GetComponent<RectTransform>();

		// The page changes only past half a width with a neighbour present; with width 800, an
		// offset of 450 goes back one page.
		if(mt.offsetMin.x - width/2 > 0 && currentWindow-1 >= 0){ //if offset by position is very much almost full screen to right
			Debug.Log("one -1");
			newWindow = currentWindow - 1; //set new window (go prev)
			slideSpeed = SLIDESPEED;
		}else if(mt.offsetMin.x + width/2 < 0 && windows.Count > currentWindow+1 ){//same but to left
			Debug.Log("one +1");
			newWindow = currentWindow + 1;
			slideSpeed = -SLIDESPEED;
		}else{//else come back to its place
			Debug.Log("same");
			newWindow = currentWindow;
			// A page dragged left returns rightwards, and one dragged right returns leftwards.
			if(mt.offsetMin.x < 0){
				slideSpeed = SLIDESPEED;
			}else{
				slideSpeed = -SLIDESPEED;
			}
		}
	}

	//prepare windows for drag
	private void prepareForDrag(){
		dragingWindowsRt = new List<RectTransform>();
		Debug.Log(windows.Count);
		Debug.Log(currentWindow);
		//we not using all windows at same time - just 3, so we need to prepare dragingWindowRt

		//if exists - add prev active one
		if(currentWindow-1 >= 0){ //activate it so it is prev window 
			// The previous page is placed one width to the left and brought into view vertically.
			RectTransform mt1 = windows[currentWindow-1].GetComponent<RectTransform>();
			mt1.SetTop(0);
			mt1.SetBottom(0);
			mt1.SetLeft(-width);
			mt1.SetRight(width);
			dragingWindowsRt.Add(mt1);
		}
		dragingWindowsRt.Add(windows[currentWindow].GetComponent<RectTransform>());
		//add next one if exists
		if(windows.Count > currentWindow+1){
			RectTransform mt2 = windows[currentWindow+1].GetComponent<RectTransform>();
			mt2.SetTop(0);
			mt2.SetBottom(0);
			mt2.SetLeft(width);
			mt2.SetRight(-width);
			dragingWindowsRt.Add(mt2);
		}
	}

	//prepare windows for slide change
	private void prepareForSlide(){
		foreach(GameObject g in windows){ //all windows make de-active
			RectTransform mt = g.GetComponent<RectTransform>();
			// Ten heights keeps pages out of view; horizontal offsets are left untouched.
			mt.SetTop(height*10);//make it outside of screen but save x positions to be able return it to last position
			mt.SetBottom(-height*10);
		}
	}

	public void nextPage(){
		if(!canDrag){
			return;
		}
		if(windows.Count > currentWindow+1){
			loadWindow(currentWindow+1);
		}
	}

	public void prevPage(){
		if(!canDrag){
			return;
		}
		if(currentWindow > 0){
			loadWindow(currentWindow-1);
		}
	}

	//load window by changing it dynamically
	public void loadWindow(int nr){
		// All pages are hidden first, then only the outgoing and incoming pages are shown.
		prepareForSlide(); //to be sure that are no previous slide issue we prepare windows
		newWindow = nr; //set new window to load
		if(newWindow != currentWindow){ //if it is not same window
			RectTransform mt = windows[nr].GetComponent<RectTransform>();
			//set its sizes to not be inside of screen
			if(newWindow > currentWindow){
				mt.SetLeft(width);
				mt.SetRight(-width);
				slideSpeed = -SLIDESPEED; //set direction and speed based on its side
			}else{
				mt.SetLeft(-width);
				mt.SetRight(width);
				slideSpeed = SLIDESPEED;
			}

			mt.SetTop(0); //make it active
			mt.SetBottom(0);

			RectTransform mt2 = windows[currentWindow].GetComponent<RectTransform>(); //and current window set active
			mt2.SetTop(0);
			mt2.SetBottom(0);
			Debug.Log("activated: "+nr);
			slide = true; //let know that slide started
			canDrag = false;
		}

	}
	


	// Update is called once per frame
	void Update () {
		if(slide){ //if slide started
			RectTransform mt = windows[newWindow].GetComponent<RectTransform>(); //get new window
			mt.Translate(slideSpeed,0,0); //move it left or right depends of sliding side
			RectTransform mt2 = windows[currentWindow].GetComponent<RectTransform>(); //do it for current window
			mt2.Translate(slideSpeed,0,0);

			// Snaps once the incoming page reaches or passes centre; resetting its edges to 0
			// removes any overshoot.
			if((slideSpeed < 0 && mt.offsetMin.x <= 0)  // if moves left but it is at middle
			|| (slideSpeed > 0 && mt.offsetMin.x >= 0)){//same for right

				mt.SetLeft(0); //place new window to be shure it is on middle
				mt.SetRight(0);

				// The outgoing page goes back to its slot at width*index and is hidden again.
				mt2.SetLeft(width*currentWindow); //de-activate current window and put it at its place
				mt2.SetRight(-width*currentWindow);
				mt2.SetTop(height*10);
				mt2.SetBottom(-height*10);

				currentWindow = newWindow; //now current window is new one
				slide = false; //slide is ended
				canDrag = true; //you are able to drag when slide ended
				checkButtons();// check if disable buttons
			}

		}else if(drag){
			// The snap moves all prepared pages together; only the new current page is recentred,
			// and the others are not re-hidden here.
			foreach(RectTransform r in dragingWindowsRt){
				r.Translate(slideSpeed,0,0);
			}
			RectTransform mt = windows[newWindow].GetComponent<RectTransform>();
			if((slideSpeed < 0 && mt.offsetMin.x <= 0)  // if moves left but it is at middle
			|| (slideSpeed > 0 && mt.offsetMin.x >= 0)){//same for right
				canDrag = true;
				drag = false;

				mt.SetLeft(0); //place new window to be shure it is on middle
				mt.SetRight(0);

 				currentWindow = newWindow; //now current window is new one
				checkButtons();// check if disable buttons

			}

		}
	}
 
	/// <summary>
	/// buttons[0] is previous and buttons[1] is next; null entries are skipped.
	/// </summary>
	private void checkButtons(){ //set buttons that able or not
	 	if(buttons[0] != null){
			if(currentWindow <= 0){
				buttons[0].interactable = false;
			}else{
				buttons[0].interactable = true;
			}
		}
		if(buttons[1] != null){
			if(windows.Count <= currentWindow+1){
				buttons[1].interactable = false;
			}else{
				buttons[1].interactable = true;
			}
		} 
	}


}
