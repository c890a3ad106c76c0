/*
 * Moves an object in a loop through waypoints, pausing at each, once a gate condition sets
 * working. The gate opens when all listed GameObjects are destroyed, when neither gate flag is
 * set, or when somethingActivated finds every TriggerPlant activated. ActSpider starts a separate
 * mode that halts waypoint travel and drops the object. A web sprite is stretched back to the
 * start point during the drop. After a collision the object climbs back, and the waypoint loop
 * resumes.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    [Header("Movement")]
    public List<Vector3> positions = new List<Vector3>();
    /// <summary>
    /// Distance per frame given to MoveTowards, not scaled by delta time.
    /// </summary>
    public float speed;
    public bool moveObjOnTop;
    /// <summary>
    /// Seconds to pause after reaching each waypoint.
    /// </summary>
    public float stayTime;
    public GameObject whoToRotate;

    [Header("Stuff To Work")]
    public List<GameObject> GameObjects = new List<GameObject>();
    public bool needsToBeDestrojed;
    public bool needsToBeActivated;


    private bool working;
    private int movingto;
    private float stayUpdate;
    private SpriteRenderer sr;
    [HideInInspector]
    public bool stopMoving;
    [HideInInspector]
    public bool moveDownToClip;
    [HideInInspector]
    public bool goingback;
    private Vector3 posToGoBack;
    private GameObject web;
    private float webSize;
    private float eSpeed = 0.04f;


    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        if(!sr && whoToRotate)
        {
            sr = whoToRotate.GetComponent<SpriteRenderer>();
        }
        checkSTW();
    }

    private void checkSTW()
    {
        // Destroy-gated mode: any listed object that still exists keeps the platform idle. Unity's
        // bool conversion treats destroyed objects as false, so the loop falls through once all
        // are gone. With needsToBeActivated set this method never enables working.
        if (needsToBeDestrojed && !needsToBeActivated)
        {
            foreach (GameObject g in GameObjects)
            {
                if (g)
                {
                    working = false;
                    return;
                }
            }

            working = true;
        }

        if (!needsToBeDestrojed && !needsToBeActivated)
        {
            working = true;
        }
    }

    public void somethingActivated()
    {
        if (needsToBeActivated)
        {
            foreach (GameObject g in GameObjects)
            {
                // Every entry must carry a TriggerPlant, and one inactive plant stops the check.
                // Once all are activated, each plant is destroyed.
                if (!g.GetComponent<TriggerPlant>().activated)
                {
                    working = false;
                    return;
                }
            }
            working = true;

            foreach (GameObject g in GameObjects) { 
                g.GetComponent<TriggerPlant>().destroy();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
	{
		// Collisions matter only while dropping; they switch the object to climbing back.
		if(moveDownToClip && stopMoving)
		{
			goingback = true;
		}
	}

	public void ActSpider()
	{
		// A zero vector means no return point is saved, so repeat calls during one drop keep the
		// first point and web.
		if(posToGoBack == Vector3.zero)
		{
			createWeb();
			posToGoBack = this.transform.position;
		}
		
		this.sr.flipX = false;
		this.transform.rotation = Quaternion.Euler(0, 0, 90);
		stopMoving = true;
		moveDownToClip = true;
	}

	private void createWeb()
	{
		if(web)
		{
			Destroy(web);
		}

		web = new GameObject("web");
		web.transform.position = this.transform.position;
        web.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("images/web_4");
        // Starts with zero height; updateWeb stretches it each frame.
        web.transform.localScale = new Vector3(0.02f, 0, 1);
		webSize = Resources.Load<Sprite>("images/web_4").bounds.size.y;
	}

	private void updateWeb()
	{
		web.transform.position = new Vector3(this.transform.position.x, (this.transform.position.y + posToGoBack.y) / 2, 1f);
		// Centered between return point and object, with y scale set to the gap over the sprite
		// height. Example: gap 3, sprite height 1.5 gives scale 2.
		web.transform.localScale = new Vector3(0.02f, (posToGoBack.y - this.transform.position.y) / webSize, 1);
	}

	private void destroyWeb()
	{
		if(web)
		{
			Destroy(web);
		}
	}

    void OnDestroy()
    {
		destroyWeb();
    }
    private void Update()
    {
        // A paused game freezes everything, because every step here is per frame.
        if (Time.timeScale == 0)
        {
            return;
        }

        if (!working)
        {
            checkSTW();
            return;
        }

		if(moveDownToClip && stopMoving)
		{
			updateWeb();
			if(goingback)
			{
				// Climbs at eSpeed per frame. Exact arrival clears spider state, removes the web
				// and restores rotation and the facing of the current waypoint.
				this.transform.position = Vector3.MoveTowards(this.transform.position, posToGoBack, eSpeed);
				if(this.transform.position == posToGoBack)
				{
					stopMoving = false;
					moveDownToClip = false;
					goingback = false;
					posToGoBack = Vector3.zero;
					destroyWeb();
					this.transform.rotation = new Quaternion();

					
					if(positions.Count > 0 && positions[movingto].z == 1)
					{
						this.sr.flipX = true;
					}
					else
					{
						this.sr.flipX = false;
					}
				}
			}
			else
			{
				// Falls toward y = -1000 until a collision sets goingback.
				this.transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(this.transform.position.x, -1000, this.transform.position.z), eSpeed);
			}
		}
		
		if (positions.Count == 0 || stopMoving)
        {
            return;
        }
        // stayUpdate 0 means no pause is pending; otherwise movement waits until Time.time passes
        // it.
        if (stayUpdate == 0 || stayUpdate < Time.time)
        {
            stayUpdate = 0;
            this.transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(positions[movingto].x, positions[movingto].y, this.transform.position.z), this.speed);

            // On arrival the pause starts and the index advances, wrapping after the last
            // waypoint. Example: with 3 positions, reaching index 2 makes index 0 the next target.
            if (this.transform.position == new Vector3(positions[movingto].x, positions[movingto].y, this.transform.position.z))
            {
                stayUpdate = Time.time + stayTime;
                movingto++;
                if (movingto >= positions.Count)
                {
                    movingto = 0;
                }
            
                if(this.sr != null)
                {
                    if (positions[movingto].z == 1)
                    {
                        this.sr.flipX = true;
                    }
                    else
                    {
                        this.sr.flipX = false;
                    }
                }
            }
        }
    }
}
