/*
 * Instantiates the power-up prefab at the given index and position.
 */
using UnityEngine;

public class PowerUpManager : MonoBehaviour {
	
	public GameObject[] powerUpObject;
	
	public void SetPowerUp(Vector3 pos, int type){
	
		Instantiate(powerUpObject[type], pos, Quaternion.identity);
	
	}
	
}
