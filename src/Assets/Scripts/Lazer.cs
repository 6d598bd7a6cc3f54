/*
 * Every 0.1 s, takes one health from each living enemy above the lazer and within 0.5 units of it
 * sideways.
 */
using UnityEngine;

public class Lazer : MonoBehaviour {
	
	Transform myTransform;
	float damageTimer;
	
	void Awake(){
	
		myTransform = transform;
	
	}
	
	//Burn every living enemy straight above
	void Update(){
	
		damageTimer -= Time.deltaTime;
		
		// The timer starts at zero, so the first active frame already deals damage.
		if(damageTimer <= 0){
		
			GameObject[] enemyObj = GameObject.FindGameObjectsWithTag("Enemy");
			
			for(int i = 0; i < enemyObj.Length; i++){
			
				EnemyController enemy = enemyObj[i].GetComponent<EnemyController>();
				Vector3 pos = enemyObj[i].transform.position;
				
				if(enemy.GetAlive() && pos.y > myTransform.position.y && Mathf.Abs(pos.x - myTransform.position.x) < 0.5f){
				
					enemy.AddHealth(-1);
				
				}
			
			}
			
			damageTimer = 0.1f;
		
		}
	
	}
	
}
