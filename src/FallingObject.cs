/*
 * Makes a rock hang on a TargetJoint2D until it is hit by the user or by another rock that can
 * still trigger others. A hit plays a warning animation and starts a coroutine. The coroutine
 * frees the joint after 1.5 seconds, then re-enables it toward the saved start point after 5 more.
 * Update lets the rock trigger others again only once it is within 0.2 units of that point and
 * moving slower than 0.2.
 */
using System.Collections;
using UnityEngine;

public class FallingObject : MonoBehaviour {
    TargetJoint2D tg;
    Rigidbody2D rb;
    Animator anim;
    bool canCheck;
    bool returned = true;
    bool canActivateOther = true;
    Vector2 oldPostion;
    /// <summary>
    /// Unity Start
    /// </summary>
    private void Start() {
        rb = GetComponent<Rigidbody2D>();
        tg = GetComponent<TargetJoint2D>();
        anim = GetComponent<Animator>();
        anim.SetTrigger("rockIdle");
        // Saved before any fall so the coroutine can pull the rock back to it.
        oldPostion = tg.target;
    }
    /// <summary>
    /// if 2 rocks/ user hits eachother 
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
        if ((collision.gameObject.name.StartsWith("Erock")
            && collision.gameObject.GetComponent<FallingObject>().canActivateOther && returned && canActivateOther)
            || collision.gameObject.name.Equals("user") && returned) {
            canCheck = false;
            returned = false;
            anim.SetTrigger("aboutToFall");
            canActivateOther = true;
            StartCoroutine("touch");
        }
    }
    /// <summary>
    /// Gives a delay important for the rock falling animation
    /// </summary>
    /// <returns></returns>
    IEnumerator touch() {
        yield return new WaitForSeconds(1.5f);
        tg.enabled = false;
        yield return new WaitForSeconds(5);
        anim.SetTrigger("becomeNormal");
        canActivateOther = false;
        returned = true;
        tg.enabled = true;
        tg.target = oldPostion;
        canCheck = true;
    }
    private void Update() {
        if (!canActivateOther && canCheck) {
            if (Mathf.Abs(Vector2.Distance(transform.position, new Vector3(oldPostion.x, oldPostion.y, transform.position.z))) < .2
            && Mathf.Abs(Vector2.Distance(rb.velocity, Vector3.zero)) < .2) {
                canActivateOther = true;
            }
        }
    }
}
