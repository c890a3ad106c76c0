using UnityEngine;

// The menu's character
public class UIUser : MonoBehaviour
{
    public void play()
    {
        GetComponent<Animator>().Play(0);
    }
}
