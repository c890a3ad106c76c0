/*
 * Static helpers for UI scrolling and screen setup. The first slides a horizontal scroll container
 * so that a chosen child comes into view. The second adds up local offsets up the hierarchy to the
 * object named Canvas. The third fixes a fullscreen resolution 720 pixels high at 60 frames per
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Misc : MonoBehaviour
{
	/// <summary>
	/// Must be run with StartCoroutine. The parent's rect width serves as the visible viewport and
	/// the container's own width as the full content width. The item's local x becomes a scroll
	/// offset that is then approached frame by frame.
	/// </summary>
	public static IEnumerator scrollToItem(Transform scrollContainer, Transform go, bool centerOnContainer = false, bool setimmediately = false)
	{
		float screen_width = scrollContainer.transform.parent.GetComponent<RectTransform>().rect.width;
		float items_width = scrollContainer.GetComponent<RectTransform>().rect.width;

		RectTransform itemTransform = go.GetComponent<RectTransform>();
		// Items without a RectTransform count as 20 units wide.
		float item_width = itemTransform != null ? itemTransform.rect.width : 20;

		float scrollX = 0;

		if (centerOnContainer)
		{
			// Centered mode is clamped to the range 0 to content minus viewport. Example: viewport
			// 800, content 2000, item x 1500 gives 1100, which lies under the 1200 limit and is
			// kept.
			scrollX = go.localPosition.x - screen_width * 0.5f;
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
			scrollX = go.localPosition.x - item_width * 0.5f - 10;
			// Offsets under half a viewport snap back to 0. The upper limit here is content minus
			// half a viewport, not a full viewport.
			if (scrollX < screen_width * 0.5f)
			{
				scrollX = 0;
			}
			if (scrollX > items_width - screen_width * 0.5f)
			{
				scrollX = items_width - screen_width * 0.5f;
			}
		}

		// The container moves left to reveal the item, so the offset is negated; y and z are kept.
		Vector3 position = new Vector3(-scrollX, scrollContainer.localPosition.y, scrollContainer.localPosition.z);

		if (setimmediately)
		{
			scrollContainer.localPosition = position;
		}

		// Each frame covers 20% of the remaining distance. The loop ends once within 10 units on x
		// and leaves that last gap in place.
		while (scrollContainer.localPosition != position && Mathf.Abs(scrollContainer.localPosition.x - position.x) > 10)
		{
			scrollContainer.localPosition = Vector3.Lerp(scrollContainer.localPosition, position, 0.2f);
			yield return null;
		}
	}

	public static Vector3 getPositionInCanvas(GameObject sender)
    {
        float x = sender.transform.localPosition.x;
        float y = sender.transform.localPosition.y;

        Transform tr = sender.transform.parent;

        // Stops at the first ancestor named Canvas without adding its offset; with no such
        // ancestor, every parent up to the root is added. Only local x and y are summed, so parent
        // rotation and scale are ignored.
        while(tr != null && tr.name != "Canvas")
        {
            x += tr.transform.localPosition.x;
            y += tr.transform.localPosition.y;

            tr = tr.transform.parent;
        }

        return new Vector3(x, y, 0f);
    }

    public static void setScreenResolution()
    {
        int width = 1280;
        // Width keeps the display's aspect ratio at height 720, using the longer side over the
        // shorter. Example: 1920x1080 gives 1920/1080*720 = 1280.
        if(Screen.currentResolution.width > Screen.currentResolution.height)
        {
            width = Mathf.RoundToInt(Screen.currentResolution.width / (float)Screen.currentResolution.height * 720f);
        }
        else
        {
            width = Mathf.RoundToInt(Screen.currentResolution.height / (float)Screen.currentResolution.width * 720f);
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.SetResolution(width, 720, true, 60);
		Application.targetFrameRate = 60;
    }
}
