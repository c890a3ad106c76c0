using UnityEngine;

using UnityEngine.Events;

public class Bullet : MonoBehaviour {

	public int team;

	private float lifeTime;
	public int dmg = 1;//damage
	public float speedX = 0.1f; //bullet speed

	// Use this for initialization
	void Start () {
		// Scaled Time.time, so the lifetime does not run down while timeScale is zero.
		lifeTime = Time.time + 1.5f; //we set lifetime

		gameObject.layer = 11; //set layer to avoid self detection
	}

	//CALLED when it's destroyed
	private void destroy(){ //remove bullet
		//create explosion
		if(speedX > 0){
			particleController.createParticle(transform.position, "bulletExplode");
		}else{
			particleController.createParticle(transform.position, "bulletExplode");
		}
		Destroy(gameObject);
	}
	
	//CALLED when it overlaps a Collider2D
	void OnTriggerEnter2D(Collider2D collision){
		// Water triggers are ignored and the bullet keeps flying.
		if(collision.gameObject.name.Equals("water")){ //if water - dont touch
			return;
		}
		// A user or enemy on the bullet's own team is passed through without being destroyed.
		if(collision.GetComponent<User>()){
			User user = collision.GetComponent<User>();
			if(team != user.team){ //if not same team
				user.damage(dmg);
				destroy();
			}
		}else if(collision.gameObject.layer == 8){ //if in another collider
			destroy();
		}else{
			if(collision.GetComponent<Enemy>()){
				Enemy enemy = collision.GetComponent<Enemy>();
				if(team != enemy.team){
					enemy.damage(dmg);
					destroy();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeScale == 0){ //when game paused bullet won't move
			return;
		}
		if(lifeTime < Time.time){ //if it is life time - destroy
			Destroy(gameObject);
			return;
		}
		// speedX is in units per frame, not per second; a negative value moves left.
		transform.Translate(speedX,0,0); //else move it
	}
}
