/*
 * Scrolls the background down at an adjustable speed, wrapping its local y to stay within -10 up
 * to but not including 0.
 */
using UnityEngine;

public class BackgroundMovement : MonoBehaviour {
	
	public Transform background;
	
	float speed = 1.0f;
	
	//Scroll down, wrapping every 10 units
	void Update(){
	
		background.localPosition = new Vector3(0, Mathf.Repeat(background.localPosition.y - speed * Time.deltaTime, 10.0f) - 10.0f, background.localPosition.z);
	
	}
	
	public void SetSpeed(float amount){
	
		speed = amount;
	
	}
	
	public float GetSpeed(){
	
		return speed;
	
	}
	
}
