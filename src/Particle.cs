using UnityEngine;

public class Particle : MonoBehaviour
{
    private ParticleSystem pc;

    // Start is called before the first frame update
    void Start()
    {
        pc = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // Removes the object only after emission stops and the last particle is gone. Without a
        // ParticleSystem, it never fires.
        if (pc && pc.particleCount == 0 && !pc.isPlaying)
        {
            Destroy(this.gameObject);
        }
    }
}
