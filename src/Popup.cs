/*
 * Grows an object from zero to its scene scale when a 2D trigger is entered, and shrinks it when
 * the trigger is left. appear, hide and destroy only set flags. Update animates in steps of 0.02
 * per frame.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public string type;

    private bool appearing;
    private bool hiding;
    private bool destroying;

    private Vector3 normalScale;

    // Start is called before the first frame update
    void Start()
    {
        // The scene scale is stored as the grow target before the object collapses to zero.
        normalScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
        this.transform.localScale = Vector3.zero;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        appear();
        Debug.Log("trigger");
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        hide();
        Debug.Log("trigger hide");
    }


    //appear
    public void appear()
    {
        hiding = false;
        appearing = true;
    }
    //hide
    public void hide()
    {
        appearing = false;
        hiding = true;
    }
    //destroy
    public void destroy()
    {
        hide();
        destroying = true;
    }

    // Update is called once per frame
    void Update()
    {
        // appearing takes priority over hiding. destroying acts only when neither animation is
        // running, so deletion waits for the current shrink or grow to finish.
        if (appearing)
        {
            this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, normalScale, 0.02f);
            if (this.transform.localScale == normalScale)
            {
                appearing = false;
            }
        }
        else if (hiding)
        {
            this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, Vector3.zero, 0.02f);
            if (this.transform.localScale == Vector3.zero)
            {
                hiding = false;
            }
        }
        else if (destroying)
        {
            Destroy(this.gameObject);
        }
    }
}
