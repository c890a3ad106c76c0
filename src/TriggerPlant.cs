using UnityEngine;

// Touched by the user it sets the moving platforms that wait for it working
public class TriggerPlant : MonoBehaviour
{
    public bool activated;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (activated || !collision.GetComponent<User>())
        {
            return;
        }
        activated = true;
        foreach (MovingPlatform mp in FindObjectsOfType<MovingPlatform>())
        {
            mp.somethingActivated();
        }
    }

    public void destroy()
    {
        Destroy(gameObject);
    }
}
