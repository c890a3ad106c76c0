/*
 * Turns on-screen button presses and the arrow and space keys into calls on the User component of
 * the object named user.
 */
using UnityEngine;

public class PlayerMover : MonoBehaviour
{
    private bool activated;
    /// <summary>
    /// 0 jump, 1 left, 2 right, 3 shoot; other values do nothing.
    /// </summary>
    public int action;
    private User usr;

    void Start()
    {
        usr = GameObject.Find("user").GetComponent<User>();
    }

    public void moveLeft()
    {
        usr.moveLeft();
    }

    public void moveRight()
    {
        usr.moveRight();
    }

    public void jump()
    {
        usr.jump();
    }

    public void shoot()
    {
        usr.shoot();
    }

    public void onMouseDown()
    {
        activated = true;
    }

    public void onMouseUp()
    {
        activated = false;
    }

    private void Update()
    {
        if (activated)
        {
            // Jump and shoot clear activated, so each fires once per press. Left and right repeat
            // every frame until onMouseUp.
            if (action == 0)
            {
                activated = false;
                jump();
            }
            else if (action == 1)
            {
                moveLeft();
            }
            else if (action == 2)
            {
                moveRight();
            }
            else if (action == 3)
            {
                activated = false;
                shoot();
            }
        }

        // Keyboard input runs alongside the buttons. Arrows move while held, space jumps once per
        // press, and no key shoots.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            moveRight();
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            moveLeft();
        }
        if (Input.GetKeyDown("space"))
        {
            jump();
        }
    }
}
