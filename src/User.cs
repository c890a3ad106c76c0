/*
 * The player character: Start reads the bonus stats and the saved weapon, fixes health, ammo,
 * jump, speed, money scaling, parachute type and detector range, then fills the top bar. The move,
 * jump and shoot calls act only while canMove holds, and they drive the Rigidbody2D by setting its
 * velocity directly. onGround is cleared by a jump or a forced bounce and set again by touching
 * the ground layer or by respawn, so each landing allows one jump. Pickups arrive through
 * giveBonus and hits through damage, and both update the top bar through showText and setText.
 * Reaching zero health or the finish calls MainGame once each.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class User : MonoBehaviour
{
    public float baseSpeed = 5f;
    public float money; // this run's coins
    public int team = 0;
    public int dmg = 1; // stomp damage
    public bool canMove = true;

    private Rigidbody2D rb;
    private SpriteRenderer sr;
    private Parachute parachute;
    /// <summary>
    /// parachuteType indexes Config.parachuteSpecs.
    /// </summary>
    private int health, bullets, ants, parachuteType;
    private float jumpHeight, speed, moneyMultiplier, speedBoost;
    private bool onGround = true, gliding, dead, finished; // the level starts standing
    private Vector3 startPos;
    private Color color;
    private BulletSpecs weapon;
    private Sprite bulletSprite;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        parachute = GetComponent<Parachute>();
        startPos = transform.position;
        color = sr.color;

        Bonuses b = Config.getBonusStats();
        // The player always starts with one more health than the bonus gives.
        health = 1 + b.health;
        bullets = b.bullets;
        jumpHeight = b.jump;
        speed = baseSpeed * (1 + b.speed / 100);
        moneyMultiplier = b.money / 100;
        parachuteType = b.parachute;
        parachute.setType(parachuteType);
        transform.Find("enemyDetector").GetComponent<enemyDetector>().range = b.detector;

        // "bullet_N" shoots with bulletSpecs[N - 1]
        string wep = PlayerPrefs.GetString("wep", "bullet_1");
        // A saved name with no underscore, or one that is not followed by a number, makes Start
        // throw here.
        weapon = Config.bulletSpecs[int.Parse(wep.Split('_')[1]) - 1];
        bulletSprite = Resources.Load<Sprite>("images/" + wep);

        showText("money");
        showText("health");
        showText("bullet");
        showText("ant");
    }

    public void moveLeft()
    {
        move(-1);
    }

    public void moveRight()
    {
        move(1);
    }

    void move(int dir)
    {
        if (!canMove)
        {
            return;
        }
        // A speed pickup's boost adds to the base speed, and gliding adds the parachute's boost on
        // top.
        float s = speed + speedBoost;
        if (gliding)
        {
            s += Config.parachuteSpecs[parachuteType].speedBoost;
        }
        // Only the horizontal speed is set, so a jump or fall in progress keeps its vertical
        // speed.
        rb.velocity = new Vector2(dir * s, rb.velocity.y);
        // flipX records the facing that shoot later reads for the bullet direction.
        sr.flipX = dir < 0;
        parachute.direction(dir < 0);
    }

    public void jump()
    {
        if (!canMove || !onGround)
        {
            return;
        }
        // onGround is cleared here and set again only by a ground collision or respawn, so a
        // second jump in mid-air does nothing.
        rb.velocity = new Vector2(rb.velocity.x, jumpHeight);
        onGround = false;
    }

    public void shoot()
    {
        if (!canMove || bullets <= 0)
        {
            return;
        }
        int dir = sr.flipX ? -1 : 1;
        GameObject o = new GameObject("bullet");
        o.transform.position = transform.position;
        SpriteRenderer s = o.AddComponent<SpriteRenderer>();
        s.sprite = bulletSprite;
        s.flipX = dir < 0;
        // The trigger collider, team, damage and speed are all the Bullet needs; it is placed at
        // the player and faces where the sprite faces.
        o.AddComponent<BoxCollider2D>().isTrigger = true;
        Bullet bullet = o.AddComponent<Bullet>();
        bullet.team = team;
        bullet.dmg = weapon.damage;
        bullet.speedX = dir * weapon.speed;

        bullets--;
        showText("bullet");
    }

    // top: a stomp bounce, only the vertical speed changes
    public void setForce(float x, float y, bool top = false)
    {
        // This also clears onGround, so no jump is possible after a bounce until the player lands.
        rb.velocity = new Vector2(top ? rb.velocity.x : x, y);
        onGround = false;
    }

    public void damage(int n)
    {
        // Health is clamped at 0. The dead flag makes the game-over window open once, however many
        // more hits follow.
        health = Mathf.Max(health - n, 0);
        showText("health");
        if (health <= 0 && !dead)
        {
            dead = true;
            canMove = false;
            FindObjectOfType<MainGame>().openGameOverWindow();
        }
    }

    public void glow()
    {
        StartCoroutine(glowIE());
    }

    IEnumerator glowIE()
    {
        sr.color = new Color(1f, 0.3f, 0.3f);
        yield return new WaitForSeconds(0.2f);
        // The colour restored is the one saved in Start, so overlapping glows still end on the
        // original colour.
        sr.color = color;
    }

    // show: refresh the top bar text of that type (when a pickup arrives)
    public void giveBonus(string type, int amount, bool show)
    {
        if (type == "money")
        {
            // Coins are scaled by moneyMultiplier and kept as a float; the top bar shows them
            // rounded.
            money += amount * moneyMultiplier;
        }
        else if (type == "health")
        {
            health += amount;
        }
        else if (type == "bullet")
        {
            bullets += amount;
        }
        else if (type == "speed")
        {
            speedBoost += amount; // until BonusEnd("speed")
        }
        else if (type == "ant")
        {
            ants += amount;
        }
        if (show)
        {
            // showText has no "speed" branch, so a speed pickup updates no text.
            showText(type);
        }
    }

    public void BonusEnd(string type)
    {
        if (type == "speed")
        {
            // The boost is reset to 0 rather than reduced, so stacked speed pickups all end
            // together.
            speedBoost = 0;
        }
    }

    // the parachute opened: gliding adds its speedBoost until landing
    public void falling()
    {
        onGround = false;
        gliding = true;
    }

    public void respawn()
    {
        // Health, bullets and finished are left as they are; only position, motion and the
        // movement flags reset.
        transform.position = startPos;
        rb.velocity = Vector2.zero;
        onGround = true;
        gliding = false;
        dead = false;
        canMove = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 8) //ground
        {
            onGround = true;
            gliding = false;
            parachute.touchGround();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("water"))
        {
            gliding = false;
            parachute.waterCollid(true);
        }
        else if (collision.gameObject.name.Equals("finish") && !finished)
        {
            finished = true;
            // finished makes MainGame.finish run once, even if the trigger is entered again.
            FindObjectOfType<MainGame>().finish();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("water"))
        {
            parachute.waterCollid(false);
        }
    }

    void showText(string type)
    {
        if (type == "money")
        {
            setText("money", Mathf.RoundToInt(money));
        }
        else if (type == "health")
        {
            setText("health", health);
        }
        else if (type == "bullet")
        {
            // Each bonus type maps to its top bar object: "bullet" to "bullets" and "ant" to
            // "ants".
            setText("bullets", bullets);
        }
        else if (type == "ant")
        {
            setText("ants", ants);
        }
    }

    void setText(string name, int value)
    {
        // the top bar is gone once the finish window opens
        GameObject o = GameObject.Find("Canvas/top bar/" + name + "/Text");
        if (o)
        {
            o.GetComponent<Text>().text = value.ToString();
        }
    }
}
