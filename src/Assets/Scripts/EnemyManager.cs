/*
 * Spawns enemies from a prefab list by index, and clears or searches every object tagged Enemy in
 * the scene.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {
	
	public GameObject[] enemyObject;
	
	public EnemyController SetEnemy(Vector3 pos, int type){
	
		// The type is an index into enemyObject, in the order the scene listed its enemy types.
		return Instantiate(enemyObject[type], pos, Quaternion.identity).GetComponent<EnemyController>();
	
	}
	
	public void ClearScreen(){
	
		GameObject[] enemyObj = GameObject.FindGameObjectsWithTag("Enemy");
		
		for(int i = 0; i < enemyObj.Length; i++){
		
			Destroy(enemyObj[i]);
		
		}
	
	}
	
	//Position of the nearest living enemy, else straight above
	public Vector3 GetClosestEnemyPos(Vector3 pos){
	
		// With no living enemy, the result is 10 units straight above pos.
		Vector3 closest = pos + new Vector3(0, 10);
		float closestDist = Mathf.Infinity;
		
		GameObject[] enemyObj = GameObject.FindGameObjectsWithTag("Enemy");
		
		for(int i = 0; i < enemyObj.Length; i++){
		
			float dist = Vector2.Distance(pos, enemyObj[i].transform.position);
			
			// Dead enemies that are still tagged are skipped, and the distance ignores z.
			if(enemyObj[i].GetComponent<EnemyController>().GetAlive() && dist < closestDist){
			
				closest = enemyObj[i].transform.position;
				closestDist = dist;
			
			}
		
		}
		
		return closest;
	
	}
	
}
