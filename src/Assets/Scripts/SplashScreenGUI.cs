/*
 * After 1.25 seconds of the splash screen, requests level 1 from the level manager once; the flag
 * stops repeat requests on later frames.
 */
using UnityEngine;

public class SplashScreenGUI : MonoBehaviour {
	private LevelManager levelMgr;

	private float screenTimer;
	private bool isLoadingNextLevel;
	
	void Awake() {
		levelMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>();
	}
	
	void Start() {
		screenTimer = 0.0f;
		isLoadingNextLevel = false;
		Cursor.visible = false;
	}
	
	void Update () {
		screenTimer += Time.deltaTime;
		if(screenTimer >= 1.25f && !isLoadingNextLevel) {
			levelMgr.LoadLevel(1);
			isLoadingNextLevel = true;
		}
	}
}
