/*
 * Cleans up a one-shot sound object: once its AudioSource stops, the object destroys itself. On
 * destruction it sends the clip name to the owner, if set, via OnSoundDestroy.
 */
using UnityEngine;


public class Sound : MonoBehaviour
{
    public bool destroyOnEnd = true;
    public AudioSource audioSource;
    public GameObject owner;
    // Update is called once per frame
    void Update()
    {
        if (destroyOnEnd)
        {
            if (!audioSource.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        if (owner != null)
        {
            owner.SendMessage("OnSoundDestroy", audioSource.clip.name);
        }
    }
}
