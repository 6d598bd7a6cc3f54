/*
 * Makes the pod trail the player: each frame it covers 5 × deltaTime of the way to a point 0.75
 * left of and 0.25 below the ship.
 */
using UnityEngine;

public class PodController : MonoBehaviour {
	
	Transform myTransform;
	Transform playerTransform;
	
	void Awake(){
	
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	
	}
	
	//Follow beside the player
	void Update(){
	
		myTransform.position = Vector2.Lerp(myTransform.position, playerTransform.position + new Vector3(-0.75f, -0.25f), 5.0f * Time.deltaTime);
	
	}
	
}
