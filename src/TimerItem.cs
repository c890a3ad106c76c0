using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Counts down in game time and shows what is left in the child "timer"
public class TimerItem : MonoBehaviour
{
    private float left;
    private UnityAction onEnd;

    // a new call restarts the countdown; onEnd runs once at zero
    public void updateTime(int seconds, UnityAction onEnd)
    {
        left = seconds;
        this.onEnd = onEnd;
        show();
    }

    void Update()
    {
        if (onEnd == null)
        {
            return;
        }
        left = Mathf.Max(left - Time.deltaTime, 0);
        show();
        if (left == 0)
        {
            UnityAction end = onEnd;
            onEnd = null;
            end();
        }
    }

    void show()
    {
        transform.Find("timer").GetComponent<Text>().text = Main.timeToString2((int)System.Math.Ceiling(left));
    }
}
