using UnityEngine;
using UnityEngine.Events;

public class Bonus : MonoBehaviour {
	
	public string type = "";
	public int ammount = 1;
	public int ActiveTime = 0;

	void Start () {
	   	//initialize animation and give parameters to it
	   	Animator anim = gameObject.AddComponent<Animator>();
	   	anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/bonus/bonus");
	   	// Unscaled time keeps the pickup animating while timeScale is zero.
	   	anim.updateMode = AnimatorUpdateMode.UnscaledTime;
	   	anim.cullingMode = AnimatorCullingMode.CullCompletely;
	   	// The type string is also the animator trigger, so each type needs a matching trigger in
	   	// the controller.
	   	anim.SetTrigger(type); //trigger animation and play
	   	anim.Play (0);
	  

	}
	void OnCollisionEnter2D(Collision2D collision){ //if collided

		if(collision.gameObject.GetComponent<User>()){ //if it is user, user who pick it loaded always first
			// The bonus is granted before any type-specific sound, flight or timer.
			FindObjectOfType<User>().giveBonus(type, ammount, false); //do it

			//play sound for pick
			if(type == "money"){
				FindObjectOfType<SoundManager>().playSound(SoundConfig.collectMoney, false, -1);
                //call for pickup flight animation
                GetComponent<PickupFlight>().pickUp(new Vector2(378 * Config.canvScaleX*2, 255 * Config.canvScaleY*2));
            }else if(type == "health"){
				FindObjectOfType<SoundManager>().playSound(SoundConfig.collectHealth, false, -1);
                //call for pickup flight animation
                GetComponent<PickupFlight>().pickUp(new Vector2(0 , (249) * Config.canvScaleY * 2));
            }else if(type == "speed"){
				FindObjectOfType<SoundManager>().playSound(SoundConfig.collectHealth, false, -1);
				// Speed has no flight: the timer is shown, the pickup is removed at once, and on
				// expiry the bonus ends and the timer hides.
				GameObject.Find("Canvas/top bar/timer").transform.Find("timer").gameObject.SetActive(true);
				GameObject.Find("Canvas/top bar/timer").GetComponent<TimerItem>().updateTime(ActiveTime, delegate() {
					FindObjectOfType<User>().BonusEnd("speed");
					GameObject.Find("Canvas/top bar/timer/timer").SetActive(false);
				});
				Destroy(gameObject);
			}else if(type == "bullet"){
                FindObjectOfType<SoundManager>().playSound(SoundConfig.collectbullet, false, -1);
                //call for pickup flight animation
                GetComponent<PickupFlight>().pickUp(new Vector2(-382 * Config.canvScaleX*2, 239.9f * Config.canvScaleY * 2));
			}else if(type == "ant"){
                FindObjectOfType<SoundManager>().playSound(SoundConfig.collectBug, false, -1);
                //call for pickup flight animation
                GetComponent<PickupFlight>().pickUp(new Vector2(-378 * Config.canvScaleX*2, 268.35f * Config.canvScaleY * 2));

			}else{
				// Unknown types are given again with amount 0 and then removed.
				MakeNumberBigger();
				Destroy(gameObject);
			}
		}
		
		
	}

	//when just use is picked
	public void MakeNumberBigger(){
		FindObjectOfType<User>().giveBonus(type, 0, true);
	}

}
