/*
 * Runs the end-credits screen. Awake reads the player's score once and writes it into the text,
 * Start plays music, and Update waits five seconds before asking the level manager for level 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditLogic : MonoBehaviour {
	private float finalScore;
	private float timer;
	public Text finalScoreText;

	private SoundManager soundMgr;
	
	void Awake() {
		timer = 0.0f;
		
		if(GameObject.FindGameObjectWithTag("Player")) {
			// The score is read once here, so later changes to the player are not reflected in the
			// text.
			finalScore = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().GetScore();
		}
		else {
			// With no Player-tagged object, the text shows -1.
			finalScore = -1.0f;
		}
		
		finalScoreText.text = "Thanks for Playing!\nFinal Score: " + finalScore;
		
		soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
	}
	
	void Start() {
		soundMgr.PlayMusic(0);
	}
	
	void Update() {
		timer += Time.deltaTime;
		
		if(timer >= 5.0f) {
			GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().LoadLevel(1);
			// Setting the timer to -100 keeps the load from firing every frame afterwards, since
			// it would need another 105 seconds to reach 5 again.
			timer = -100.0f;
		}
	}
}
