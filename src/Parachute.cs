/*
 * Attaches a parachute to a falling body and governs its descent. setType loads one parachute
 * kind's speeds from Config.parachuteSpecs. Update opens the canopy once downward velocity drops
 * below speedA, and while it is open eases vertical velocity toward speedF by at most speedS per
 * frame. touchGround, waterCollid and upward motion close it, and while in water Update does
 * nothing. The canopy is a child object built on first opening and reused afterwards.
 */
using System;
using UnityEngine;


public class Parachute :MonoBehaviour{

     bool inWatter;

    

    bool isActive ;
     Rigidbody2D rb;
    Animator parachute;
    SpriteRenderer sr;

    int type;
    /// <summary>
    /// speedA is the vertical-velocity threshold for opening; until setType runs it stays 0, so any
    /// downward motion opens the canopy.
    /// </summary>
    float speedA;

    float speedF;

    float  speedS;




    // Start is called before the first frame update
    void Start(){
        rb = GetComponent<Rigidbody2D>();
    }



    /*
    更新降落伞类型
        */
    public void setType(int type){
        this.type = type;
        var pr = Config.parachuteSpecs[type];
        this.speedA = pr.speedA;
        this.speedF = pr.speedF;
        this.speedS = pr.speedS;
    }


    public void touchGround(){
        Debug.Log("tt woow");
        this.isActive = false;

        if(this.parachute){
            this.parachute.SetTrigger("close");
            FindObjectOfType<SoundManager>().playSound(SoundConfig.parachuteClose);
        }
    }

    public void waterCollid(bool collided){
        this.inWatter = collided;
        

        if(this.inWatter){
            
            this.isActive = false;
            if(this.parachute){
                this.parachute.SetTrigger("close");
                FindObjectOfType<SoundManager>().playSound(SoundConfig.parachuteClose);
            }
        }
            
    }


    public void direction(bool flip){
        // sr exists only after the canopy is first created, so calls before that change nothing.
        if(this.sr){
            this.sr.flipX = flip;
        }
    }


    // Update is called once per frame
    void Update(){
        
        if(inWatter){
            return;
        }
        if(isActive){
            if(rb.velocity.y > 0){
                parachute.SetTrigger("close");
                FindObjectOfType<SoundManager>().playSound(SoundConfig.parachuteClose);
                isActive = false;

            }

            var v = rb.velocity;
            // The max only ever slows a fall: with v.y -10, speedF -3 and speedS 1 the result is
            // -9, while a slower -2 stays -2 because the step toward -3 would be lower.
            v.y = Math.Max(v.y,  Mathf.MoveTowards(v.y, this.speedF, this.speedS)  );
            rb.velocity = v;
        }else{
            if(rb.velocity.y < this.speedA){
                isActive = true;
                GetComponent<User>().falling();
                if(this.parachute == null){
                    // 降落伞不为null,才展开
                    createParachute();
                }
                parachute.SetTrigger("open");
                FindObjectOfType<SoundManager>().playSound(SoundConfig.parachuteOpen);
            }
        }
    }


    void createParachute(){
        GameObject o = new GameObject("parachute");
        o.transform.position = new Vector3(0f, 2f, 0.1f);
        // Position and scale act as local values, since SetParent below passes false for
        // worldPositionStays.
        o.transform.localScale = new Vector3(0f, 0f, 0.1f);

        this.sr = o.AddComponent<SpriteRenderer>();
        sr.flipX = GetComponent<SpriteRenderer>().flipX;

        sr.sprite = Resources.Load<Sprite>("images/parachute_" + this.type);

        this.parachute = o.AddComponent<Animator>();
        parachute.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/parachute/parachute");
        o.transform.SetParent(transform,false);
    }
}
