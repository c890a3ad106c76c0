/*
 * Flies a collected pickup to a point fixed relative to the camera, then raises the Bonus count
 * and removes the object.
 */
using UnityEngine;

public class PickupFlight : MonoBehaviour
{
    private bool pickedUp;
    private Vector3 newPos;

    void Start()
    {
    }

    public void pickUp(Vector2 newPos)
    {
        Vector3 currPos = transform.position;
        currPos.z = -5;
        transform.position = currPos;
        // The target is scaled by Config.scaleY on both axes and kept as a camera offset, re-added
        // each frame so it follows a moving camera. The collider and rigidbody are removed so
        // physics no longer acts on the flight.
        this.newPos = new Vector3(newPos.x * Config.scaleY, newPos.y * Config.scaleY, -5);
        pickedUp = true;
        Destroy(GetComponent<CircleCollider2D>());
        Destroy(GetComponent<Rigidbody2D>());
    }

    // Update is called once per frame
    void Update()
    {
        if (pickedUp)
        {
            Vector3 campos = Camera.main.transform.position;
            Vector3 pos = new Vector3(campos.x, campos.y, 0) + newPos;
            this.transform.position = Vector3.MoveTowards(this.transform.position, pos, 0.2f);
            if (this.transform.position == pos)
            {
                GetComponent<Bonus>().MakeNumberBigger();
                Destroy(this.gameObject);
            }
        }
    }
}
