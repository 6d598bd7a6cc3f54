/*
 * Loads a scene by its build index through Application.LoadLevel.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {
	
	public void LoadLevel(int index){
	
		Application.LoadLevel(index);
	
	}
	
}
