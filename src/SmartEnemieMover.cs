/*
 * Steers an enemy toward the object named "user" while it stays in this child's trigger. Movement
 * goes through the parent's Rigidbody2D, and the "Sprite" renderer is flipped to face the way the
 * enemy goes. Ground enemies change only their horizontal speed. Fish chase in both axes, but only
 * while waterCol has marked them as in water, which also turns gravity off.
 */
using UnityEngine;

public class SmartEnemieMover : MonoBehaviour
{
    Rigidbody2D rb;
    SpriteRenderer sr;
    public float speed;
    public bool fish;
    [HideInInspector]
    public bool inWater;
    // Start is called before the first frame update
    void Start()
    {
        // This script sits on a child object; the body and the sprite belong to its parent.
        rb = transform.parent.gameObject.GetComponent<Rigidbody2D>();
        sr = transform.parent.Find("Sprite").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Enter and Stay both route to OnTrigger, so the heading is recomputed on every physics step
    /// while the user overlaps.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnTrigger(collision);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        OnTrigger(collision);
    }
    void OnTrigger(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("user"))
        {
            if (!collision.gameObject.GetComponent<User>().canMove)
            {
                return;
            }
            if (!fish)
            {
                // A 0.2-unit dead zone stops the enemy from switching direction every step while
                // it is directly above or below the user.
                if (Mathf.Abs(collision.transform.position.x - transform.position.x) <= 0.2f)
                {
                    return;
                }
                if (collision.transform.position.x > transform.position.x)
                {
                    goRight();
                }
                else
                {
                    goLeft();
                }
            }
            else
            {
                if (inWater)
                {
                    // getAngle gives sin as x and cos as y, so the velocity points straight at the
                    // user with magnitude speed.
                    float angle = Main.getAngle(transform.position, collision.transform.position);
                    rb.velocity = new Vector2(Mathf.Sin(angle) * speed, Mathf.Cos(angle) * speed);
                    if (Mathf.Sin(angle) * speed < 0)
                    {
                        sr.flipX = false;
                    }
                    else
                    {
                        sr.flipX = true;
                    }
                }
            }
        }
    }
    public void goBack()
    {
        // Reverses both velocity components.
        rb.velocity = new Vector2(rb.velocity.x * -1, rb.velocity.y * -1);
        sr.flipX = !sr.flipX;
    }
    void goRight()
    {
        Vector2 temp = rb.velocity;
        temp.x = speed;
        rb.velocity = temp;
        sr.flipX = true;
    }
    void goLeft()
    {
        Vector2 temp = rb.velocity;
        temp.x = -speed;
        rb.velocity = temp;
        sr.flipX = false;
    }

    public void waterCol(bool inWater)
    {
        this.inWater = inWater;
        if (inWater)
        {
            rb.gravityScale = 0;
        }
        else
        {
            rb.gravityScale = 1;
        }
    }

}
