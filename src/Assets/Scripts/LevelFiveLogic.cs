/*
 * Scripts one level as a phase machine stepped in Update. Phase 0 waits for the Opening coroutine,
 * phase 1 spawns enemies for 300 seconds, phase 2 waits for PreBossDialogue, phase 3 watches the
 * boss's health, phase 4 pauses while EndingAttack fires, and phase 5 flies the player off and
 * loads level 7. The coroutines set the next phase when their dialogue ends. No phase logic runs
 * while GameGUI reports pause or game over. Each dialogue line begins with a speaker digit and ".
 * ", which the coroutines split off before display.
 */
using UnityEngine;
using System.Collections;

public class LevelFiveLogic : MonoBehaviour {
	public GameObject flashObject;

	private VisualNovelSystem vnSystem;
	
	private PlayerController player;
	private EnemyManager enemyMgr;
	private BulletManager bulletMgr;
	private LevelManager levelMgr;
	private SoundManager soundMgr;
	private PowerUpManager powerUpMgr;
	private GameGUI gui;

	/// <summary>
	/// Current step of the level; see the switch in Update.
	/// </summary>
	private int phase;
	/// <summary>
	/// Counts spawn ticks in phase 1 and wraps from 40 back to 0.
	/// </summary>
	private int loopCount;
	
	private bool keyPressed;
	
	private float spawnTimer;
	private float levelTimer;
	
	private string nameTextBox;
	
	private EnemyController boss;
	
	private BackgroundMovement background;

	/// <summary>
	/// Entries 0-6 are the opening exchange and 7-11 the pre-boss exchange; the loops in Opening
	/// and PreBossDialogue index these ranges directly.
	/// </summary>
	private string[]dialogue = new string[18];
	
	void Awake() {
		vnSystem = this.gameObject.GetComponent<VisualNovelSystem>();
		
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
		levelMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>();
		soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
		powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
		gui = GetComponent<GameGUI>();
		
		background = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<BackgroundMovement>();
		
		//Opening
		dialogue[0] = "1. We've heard you've made it through the Uruqai attack, but it seems the Androdi are fastly approaching.";
		dialogue[1] = "0. I see...";
		dialogue[2] = "1. They'll probably try similar tactics, so watch out.";
		dialogue[3] = "0. Alright.";
		dialogue[4] = "1. Are you really alright?";
		dialogue[5] = "0. I think so. We should just press on...";
		// The player's name is read once, in Awake.
		dialogue[6] = "1. If you think so. Let's go, " + player.GetMyName() + ".";
		
		//PreBossDialogue
		dialogue[7] = "1. Uhm, captain.";
		dialogue[8] = "0. What is it?";
		dialogue[9] = "1. This ship I'm picking up...";
		dialogue[10] = "1. It seems more powerful than the previous ones.";
		dialogue[11] = "0. We really don't have a choice, now do we?";
	}
	
	void Start() {
		phase = 0;
		loopCount = 0;
		// Gives a 2.5 second delay before the first spawn once phase 1 begins; the timer only
		// counts down in phase 1.
		spawnTimer = 2.5f;
		levelTimer = 0.0f;
		
		keyPressed = false;
		
		StartCoroutine("Opening");
		
		soundMgr.PlayMusic(0);
	}
	
	void Update() {
		// Because no case runs while paused or after game over, the spawn and level timers also
		// stop.
		if(!gui.GetPaused() && !gui.GetGameOver()) {
			switch(phase) {
			case 0:
				//Nothing
				break;
			case 1: //Regular Enemy Attack
				spawnTimer -= Time.deltaTime;
				levelTimer += Time.deltaTime;
				
				if(spawnTimer <= 0.0f) {
					// On ticks 31-39 of each 40-tick cycle, two type-2 enemies enter along the
					// top. Otherwise one enemy spawns: type 0 from a random side at low height, or
					// type 1 from the top.
					if(loopCount > 30) {
						for(int i = 0; i < 2; i++) {
							enemyMgr.SetEnemy(new Vector2(Random.Range(-4.0f, 4.0f), 6.0f), 2);
						}
					}
					else {
						for(int i = 0; i < 1; i++) {
							// Integer Random.Range excludes its upper bound, so type and side are
							// each 0 or 1.
							int type = Random.Range(0, 2), side = Random.Range(0, 2);
							enemyMgr.SetEnemy((type == 0? new Vector2((side == 0? -5.5f : 5.5f), Random.Range(-4.0f, -1.0f)) : new Vector2(Random.Range(-3.5f, 3.5f), 6.5f)), type);
						}
					}
					
					loopCount++;
					if(loopCount >= 40) {
						loopCount = 0;
					}
					
					// At 1.5 seconds per tick, one 40-tick cycle takes 60 seconds.
					spawnTimer = 1.5f;
				}
				
				// Setting phase 2 in the same frame stops the coroutine from being started again
				// on the next frame.
				if(levelTimer >= 300.0f) {
					StartCoroutine("PreBossDialogue");
					bulletMgr.ClearScreen();
					enemyMgr.ClearScreen();
					phase = 2;
				}
				break;
			case 2: //Wait For Pre-Dialogue to End
				break;
			case 3: //Boss Battle
				// Boss is assigned in PreBossDialogue before phase 3 is set, so it is not null
				// here.
				if(boss.GetHealthPct() <= 0.0f) {
					bulletMgr.ClearScreen();
					enemyMgr.ClearScreen();
					phase = 4;
					// EndingAttack fires during this 5 second wait before the player is moved.
					spawnTimer = 5.0f;
					StartCoroutine(EndingAttack());
				}
				break;
			case 4: //Ending Attack
				spawnTimer -= Time.deltaTime;
				if(spawnTimer <= 0.0f) {
					player.ToggleControl();
					player.SetCanShoot(false);
					// The player's shooting is disabled and its move target is set to y = 10. The
					// background speeds up, and 7 seconds later phase 5 loads the next scene.
					player.SetMovePos(new Vector2(0.0f, 10.0f));
					
					background.SetSpeed(3.0f);
					
					phase = 5;
					spawnTimer = 7.0f;
				}
				break;
			case 5: //Load Merchant Scene
				spawnTimer -= Time.deltaTime;
				if(spawnTimer <= 0.0f) {
					vnSystem.ToggleGUI();
					levelMgr.LoadLevel(7);
					// Phase 6 falls to the default case, so LoadLevel is requested only once.
					phase = 6;
				}
				break;
			default:
				break;
			}
		}
	}

	IEnumerator Opening() {
		vnSystem.SetInDialogue(true);
		
		player.SetCanShoot(false);
		// The player and any pod are placed at y = -6 and the move target is set to the origin.
		// Dialogue waits 4 seconds after that.
		player.transform.localPosition = new Vector3(0.0f, -6.0f, 0.0f);
		if(GameObject.FindGameObjectWithTag("PlayerPod") != null) {
			GameObject.FindGameObjectWithTag("PlayerPod").transform.localPosition = new Vector3(0.0f, -6.0f, 0.0f);
		}
		player.ReloadCharacter();
		player.SetMovePos(new Vector2(0f, 0f));
		
		yield return new WaitForSeconds(4.0f);
		
		background.SetSpeed(0.25f);
		vnSystem.ToggleUI();
		
		for(int i = 0; i < 7; i++) {
			// The first character selects the speaker focus, and the text starts at index 3 to
			// skip "N. ". For example, "0. Alright." gives focus 0 and the text "Alright.".
			string character = dialogue[i][0].ToString();
			vnSystem.ChangeSpriteFocus(int.Parse(character));
			
			string displayDialogue = string.Empty;
			for(int j = 3; j < dialogue[i].Length; j++) {
				displayDialogue += dialogue[i][j];
			}
			
			vnSystem.ChangeText(displayDialogue);
			yield return StartCoroutine(WaitForInput());
			
			// After the fourth line, a flash is spawned, and 0.1 seconds later sprite 1 is
			// switched to match the player's ship type.
			if(i == 3) {
				Instantiate(flashObject);
				yield return new WaitForSeconds(0.1f);
				vnSystem.ChangeSprite(1, player.GetShipType());
			}
		}

		gui.UpdateCoPilotImage();
		
		player.ToggleControl();
		player.SetCanShoot(true);
		vnSystem.ToggleUI();
		vnSystem.ToggleGUI();
		vnSystem.SetInDialogue(false);
		// Enemy spawning starts only after the last opening line is dismissed.
		phase = 1;
	}

	IEnumerator PreBossDialogue() {
		vnSystem.SetInDialogue(true);
		
		player.SetCanShoot(false);
		background.SetSpeed(0.25f);
		
		bulletMgr.ClearScreen();
		enemyMgr.ClearScreen();
		player.ToggleControl();
		vnSystem.ToggleGUI();
		player.SetMovePos(new Vector2(0f, 0f));
		
		yield return new WaitForSeconds (1.0f);
		
		vnSystem.ToggleUI();
		
		for(int i = 7; i < 12; i++) {
			string character = dialogue[i][0].ToString();
			vnSystem.ChangeSpriteFocus(int.Parse(character));
			
			string displayDialogue = string.Empty;
			for(int j = 3; j < dialogue[i].Length; j++) {
				displayDialogue += dialogue[i][j];
			}
			
			vnSystem.ChangeText(displayDialogue);
			yield return StartCoroutine(WaitForInput());
		}
		
		player.ToggleControl();
		vnSystem.ToggleUI();
		vnSystem.ToggleGUI();
		
		// The boss is spawned as type 3 at (0, 7) once the dialogue closes. Phase 3 begins one
		// second later, together with the second music track.
		boss = enemyMgr.SetEnemy(new Vector2(0f, 7f), 3);
		
		vnSystem.SetInDialogue(false);
		player.SetCanShoot(true);
		
		yield return new WaitForSeconds(1.0f);
		soundMgr.PlayMusic(1);
		phase = 3;
	}

	IEnumerator WaitForInput() {
		// Polls once per frame for Space or the "Shoot" button.
		while(!keyPressed) {
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Shoot")) {
				keyPressed = true;
				break;
			}
			
			yield return null;
		}
		
		keyPressed = false;
		// The extra frame means the press that ended this wait cannot also satisfy the next line's
		// wait.
		yield return null;
	}
	
	IEnumerator EndingAttack() {
		// Runs five rounds. Each round fires three rings of 10 bullets spaced 36 degrees apart,
		// from the centre, the left and the right, with three type-0 power-ups per ring and 0.1
		// seconds between rings. Each round rotates its rings by 15 degrees, so round j = 2 fires
		// at 30, 66, ..., 354 degrees.
		for(int j = 0; j < 5; j++) {
			for(int i = 0; i < 10; i++) {
				bulletMgr.SetBullet(new Vector2(0.0f, 3.0f), j * 15.0f + (i * 36.0f), 2.0f, 1.0f, 3);
			}
			
			for(int i = 0; i < 3; i++) {
				powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
			}
			
			yield return new WaitForSeconds(0.1f);
			
			for(int i = 0; i < 10; i++) {
				bulletMgr.SetBullet(new Vector2(-4.0f, 1.5f), j * 15.0f + (i * 36.0f), 2.0f, 1.0f, 3);
			}
			
			for(int i = 0; i < 3; i++) {
				powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
			}
			
			yield return new WaitForSeconds(0.1f);
			
			for(int i = 0; i < 10; i++) {
				bulletMgr.SetBullet(new Vector2(4.0f, 1.5f), j * 15.0f + (i * 36.0f), 2.0f, 1.0f, 3);
			}
			
			for(int i = 0; i < 3; i++) {
				powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		yield break;
	}
}
