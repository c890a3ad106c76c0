using UnityEngine;
 

public class EnemyDied : MonoBehaviour {

	//CALLED from animation when it dies
	private void kill(){
		//let know the parent
		transform.parent.GetComponent<Enemy>().destroy(); //destroy the enemy
	}
	
}
