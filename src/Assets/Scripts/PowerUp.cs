/*
 * Draws the power-up toward the player with its speed rising 5 units/s every second, so after 2 s
 * it moves at 10 units/s.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {
	
	Transform myTransform;
	Transform playerTransform;
	
	float speed;
	
	void Awake(){
	
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	
	}
	
	//Fly to the player, faster and faster
	void Update(){
	
		speed += 5.0f * Time.deltaTime;
		myTransform.position = Vector2.MoveTowards(myTransform.position, playerTransform.position, speed * Time.deltaTime);
	
	}
	
}
