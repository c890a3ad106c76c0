using UnityEngine;

public class Enemy : MonoBehaviour {

	public int lives = 3;

	public int team = 1;

	public int pushPower = 1;//hit power
	public int pushPowerOnHit = 7;//speed that top side hits

	private float size; //enemy size

	private bool dying = false; //boolean that indicate if enemy is dying

	public bool spider = false;
 	private MovingPlatform mp;
	public GameObject player;

	private SmartEnemieMover sem;
	private bool stopMoving = false;


	// Use this for initialization
	void Start () {
		//get size by getting child (graphick values of enemy are in different object)
		size = transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().bounds.size.x*transform.localScale.x;
		//gets moving platform which enemy use for smart moves
		mp = GetComponent<MovingPlatform>();
		// Requires an object named "user" in the scene.
		player = GameObject.Find("user").gameObject; //get player

		//if it has smart moving - get it
		Transform brain = transform.Find("brain");
		// The brain child is optional, so every use of sem is null-checked.
		if(brain){
			sem = brain.GetComponent<SmartEnemieMover>();
		}
	}

	//function to damege it - custom
	public void damage(int ammount){
		lives -= ammount;
		// Reaching zero or below kills; otherwise only the hurt sound plays.
		if(lives <= 0){
			kill();
		}else{
			doSound("hurt");
		}
	}

	//if you can't reach then he runs after user
	private void checkPosToPlayer(){
		// The spider acts when the player is horizontally within one enemy width.
		if(Mathf.Abs(transform.position.x - player.transform.position.x) < size){
			mp.ActSpider();
		}
	}
	
	//CALLED when it overlaps a Collider2D
	void OnTriggerEnter2D(Collider2D collision){
		if(collision.gameObject.GetComponent<User>()){ //if now collider is user
				//to know how enemy was touched - differences are calculated
				float dist = collision.transform.position.y - transform.position.y;
				float dist2 = collision.transform.position.x - transform.position.x;
				float dist3 = transform.position.x - collision.transform.position.x;
			
			if(dist > dist2 && dist > dist3){  //if top is hit
				User user = collision.gameObject.GetComponent<User>();
				user.setForce(0,pushPowerOnHit,true); //push user up
				damage(user.dmg); //damage enemy
				
				if(sem){ //if enemy can think go back
					sem.goBack();
				}
			}else if(dist2 > dist3){ //else if side is hit 
						User user = collision.gameObject.GetComponent<User>();
						user.setForce(pushPower,5); //push user right
						user.damage(1);
						user.glow();

				if(sem){//if enemy can think go back
					sem.goBack();
				}
			}else{
						User user = collision.gameObject.GetComponent<User>();
						user.setForce(-pushPower,5);//push user left
						user.damage(1);
						user.glow();

				if(sem){//if enemy can think go back
					sem.goBack();
				}
			}
		}else if(collision.gameObject.name.Equals("water")) { //if its water collider
			if(sem){
				sem.waterCol(true); //let know enemy
			}
		}
	}
	
	//CALLED when it stops overlaps a Collider2D
	void OnTriggerExit2D(Collider2D collision){
		if(collision.gameObject.name.Equals("water")){ //if its water collider
			if(sem){
				sem.waterCol(false);//let know enemy
			}
		}
	}

	/// <summary>
	/// Only the upward push repeats while overlapping; side damage happens once, on enter.
	/// </summary>
	void OnTriggerStay2D(Collider2D collision){ //CALLED when it colides with collider
		if(collision.gameObject.GetComponent<User>()){ //if it colides with user collider
			float dist = collision.transform.position.y - transform.position.y;
			float dist2 = collision.transform.position.x - transform.position.x;
			float dist3 = transform.position.x - collision.transform.position.x;
			
			if(dist > dist2 && dist > dist3){ //if hit top - push user up strongly
				collision.gameObject.GetComponent<User>().setForce(0,pushPowerOnHit,true);
				if(sem){
					sem.goBack();//make enemy think
				}
			}
			
		}
	}

	//enemy kill
	private void kill(){
		doSound("die"); //play sound when die
		// Requires a user/enemyDetector child with enemyDetector.
		GameObject.Find("user/enemyDetector").GetComponent<enemyDetector>().EnemyDied(gameObject); //give user information that enemy died - for somethings

		//stop and remove all actions and components
		dying = true;
		// stopMoving ends the spider check in Update; movement, physics and the clip child are
		// removed while the kill animation plays.
		stopMoving = true;
		Destroy(GetComponent<MovingPlatform>());
		Destroy(GetComponent<BoxCollider2D>());
		Destroy(GetComponent<Rigidbody2D>());
		Destroy(transform.Find("clip").gameObject);
		
		//if it has smart brain - remove too
		if(sem){
			Destroy(transform.Find("brain").gameObject);
		}
		
		//play die animation
		transform.Find("Sprite").gameObject.GetComponent<Animator>().SetTrigger("kill");
	}

	//THIS function is public to let it run out off function, by transition in animation
	public void destroy(){ 
		// Called at the end of the kill animation; the particles spawn at the Sprite child, not
		// the root.
		particleController.createParticle(transform.Find("Sprite").position, "enemyDie");
		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
		//if it is a spider check if it needs to run after user
		if(spider && !stopMoving){
			checkPosToPlayer();
		}
	}
	
	public void doSound(string sound){
		// Unknown names leave -1, so no sound plays.
		int soundId = -1;
		if(sound.Equals("die")){
			soundId = SoundConfig.enemyDie;
		}else if(sound.Equals("hurt")){
			soundId = SoundConfig.enemyHurt;
		}
		
		if(soundId != -1){
			FindObjectOfType<SoundManager>().playSound(soundId); //find components and play sound there
		}
	}
}
