/*
 * Spawns a particle prefab loaded by name from Resources/Particles at the given spot, with z
 * forced to -10.
 */
using UnityEngine;

public class particleController : MonoBehaviour
{
    public static GameObject createParticle(Vector3 position, string name)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Particles/" + name));
        Vector3 newPos = position;
        newPos.z = -10;
        go.transform.position = newPos;
        return go;
    }
}
