/*
 * Component form of the scroll logic in Misc.scrollToItem, driving itemsContainer toward
 * currentItem. scrollToCurrent with a Transform stores the item, and calcPosition computes the
 * target into position. A coroutine then eases the container there. The prev and next buttons
 * start hidden, and OnScrollValueChange shows them by comparing the container with the computed
 * offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scroller : MonoBehaviour
{
	public Transform scrollContainer;
	public Transform itemsContainer;
	public Transform currentItem;

	public GameObject buttonPrev;
	public GameObject buttonNext;

	public bool centerOnContainer;
	public bool setImmediately;

	private float screen_width = 0;
	private float scrollX = 0;
	private Vector3 position;

	// Start is called before the first frame update
	public void Start()
	{

		if (buttonPrev != null)
		{
			buttonPrev.SetActive(false);
			// Both buttons ease back to the stored item's position rather than stepping to another
			// item.
			buttonPrev.GetComponent<Button>().onClick.AddListener(() => scrollToCurrent(false));
		}
		if (buttonNext != null)
		{
			buttonNext.SetActive(false);
			buttonNext.GetComponent<Button>().onClick.AddListener(() => scrollToCurrent(false));
		}
	}

	void OnScrollValueChange(Vector2 position)
	{
		if (buttonPrev != null)
		{
			// Prev shows when the container sits more than half a viewport left of the target;
			// next shows when it sits more than half a viewport right of it.
			buttonPrev.SetActive(itemsContainer.localPosition.x < -scrollX - screen_width * 0.5);
		}
		if (buttonNext != null)
		{
			buttonNext.SetActive(itemsContainer.localPosition.x > -scrollX + screen_width * 0.5);
		}
	}

	/// <summary>
	/// calcPosition must run before the coroutine so that screen_width, scrollX and position are
	/// current. The buttons reuse whatever position the last call computed.
	/// </summary>
	public void scrollToCurrent(Transform currentItem, bool setImmediately)
	{
		this.currentItem = currentItem;
		calcPosition();
		scrollToCurrent(setImmediately);
	}


	private void scrollToCurrent(bool setImmediately)
	{
		if (currentItem != null)
		{
			StartCoroutine(scrollToItem(setImmediately));
		}
	}

	private void calcPosition()
	{
		screen_width = itemsContainer.transform.parent.GetComponent<RectTransform>().rect.width;
		float items_width = itemsContainer.GetComponent<RectTransform>().rect.width;

		RectTransform itemTransform = currentItem.GetComponent<RectTransform>();
		float item_width = itemTransform != null ? itemTransform.rect.width : 20;

		scrollX = 0;

		if (centerOnContainer)
		{
			// The item's x is measured relative to the Canvas, not locally. In centered mode no
			// half viewport is subtracted.
			scrollX = Misc.getPositionInCanvas(currentItem.gameObject).x;
			if (scrollX < 0)
			{
				scrollX = 0;
			}
			if (scrollX > items_width - screen_width)
			{
				scrollX = items_width - screen_width;
			}
		}
		else
		{
			scrollX = Misc.getPositionInCanvas(currentItem.gameObject).x - item_width * 0.5f - 10;
			if (scrollX < screen_width * 0.5f)
			{
				scrollX = 0;
			}
			if (scrollX > items_width - screen_width * 0.5f)
			{
				scrollX = items_width - screen_width * 0.5f;
			}
		}

		position = new Vector3(-scrollX, itemsContainer.localPosition.y, itemsContainer.localPosition.z);
	}

	private IEnumerator scrollToItem(bool setImmediately)
	{
		if (setImmediately)
		{
			itemsContainer.localPosition = position;
		}

		// Eases 20% of the remaining gap per frame and stops within 10 units on x.
		while (itemsContainer.localPosition != position && Mathf.Abs(itemsContainer.localPosition.x - position.x) > 10)
		{
			itemsContainer.localPosition = Vector3.Lerp(itemsContainer.localPosition, position, 0.2f);
			yield return null;
		}
	}
}
