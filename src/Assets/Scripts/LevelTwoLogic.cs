/*
 * Runs the level as a phase state machine. Opening plays dialogue entries 0 to 59 and asks for the
 * player's name, after which phase 1 spawns random enemies for 120 seconds. PreBossDialogue then
 * plays the last two entries and spawns the boss, and phase 3 waits for the boss's health to reach
 * zero. Phases 4 and 5 fly the player off screen and load level 4. The coroutines set phase
 * themselves when they finish, and Update does nothing in phases 0 and 2. Each entry starts with a
 * speaker digit and two characters that are skipped on display.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelTwoLogic : MonoBehaviour {
		
	VisualNovelSystem vnSystem;
	
	PlayerController player;
		
	EnemyManager enemyMgr;
	BulletManager bulletMgr;
	LevelManager levelMgr;
	SoundManager soundMgr;
	PowerUpManager powerUpMgr;
	
	GameGUI gui;
	
	int phase;
	
	/// <summary>
	/// Entries 0 to 59 belong to Opening and 60 to 61 to PreBossDialogue.
	/// </summary>
	string[] dialogue = new string[62];
	
	bool keyPressed;
	bool showNameBox;
	
	public GameObject flashObject;
	
	/// <summary>
	/// Reused as a countdown: the time to the next spawn in phase 1, then a fixed delay in phases 4
	/// and 5.
	/// </summary>
	float spawnTimer;
	float levelTimer;
	
	public InputField nameBox;
	public Animator nameBoxAnim;
	/// <summary>
	/// Set through SetNameString; Opening polls it until it is non-empty.
	/// </summary>
	string nameTextBox;
	
	EnemyController boss;
	
	BackgroundMovement background;
	
	void Awake(){
	
		// Needs objects tagged GameController, Player and BackgroundCamera in the scene.
		vnSystem = gameObject.GetComponent<VisualNovelSystem>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
		levelMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>();
		soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
		powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
		gui = GetComponent<GameGUI>();
		
		background = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<BackgroundMovement>();
		
		//OPENING MONOLOGUE - 0-60
			//WARNING, dont edit the first 3 characters, the sprite flag and the : - such as "0: ",
		dialogue[0] = "1: Congratulations on the successful completion of the mission.";
		dialogue[1] = "1: It seems our faith in you was not missplaced.";
		dialogue[2] = "0: Thanks...";
		dialogue[3] = "1: It is time we feel for you to put the past behind you.";
		
		dialogue[4] = "1: The HDF need you once more.";
		dialogue[5] = "1: You were once one of our best pilots.";
		dialogue[6] = "0: Once perhaps...";
		dialogue[7] = "1: And you can be again, your symbiot is one of our best";
		
		dialogue[8] = "1: The fact that you were able to utilise her powers tells us all we need to know.";
		dialogue[9] = "0: Which is...";
		dialogue[10] = "1: You are ready to continue.";
		dialogue[11] = "1: And we need you to continue.";
		
		dialogue[12] = "0: Why now?";
		dialogue[13] = "1: Unfortunately the siege of the Sol system is going to well for our enemies.";
		dialogue[14] = "1: They have created a blockade and are slowing getting closer.";
		dialogue[15] = "1: This incursion you stopped is probably the first of many if we do not act now.";
		
		dialogue[16] = "1: To this affect we are begining a major build up of troops on the frontlines.";
		dialogue[17] = "1: Our best fighters and cruisers are leaving sol syetm to join the frontlines.";
		dialogue[18] = "0: And you want me to join them as well?";
		dialogue[19] = "1: No.";
		
		dialogue[20] = "0: No?";
		dialogue[21] = "1: Not yet. The build up of fighting is being done to facilitate your mission.";
		dialogue[22] = "1: As we build up, the Quanar will start sending reinforcements,";
		dialogue[23] = "1: To strengthen the frontlines against our barrage.";
		
		dialogue[24] = "1: doing so will reduce the holding force of Quanar that are around the shipyards.";
		dialogue[25] = "0: A surgical strike?";
		dialogue[26] = "1: Yes, well a smash and run.";
		dialogue[27] = "1: There will still be a large amount of forces in the area.";
		
		dialogue[28] = "1: But they will not expect your ship which could allow you enough surprise to break through.";
		dialogue[29] = "0: So what is my charge?";
		dialogue[30] = "1: Simply we want you to proceed to the Quanar Sector.";
		dialogue[31] = "1: Break through their lines and destroy their primary shipyard.";
		
		dialogue[32] = "0: Why only the primary shipyard, wont this simply slow down production.";
		dialogue[33] = "1: No, the primary shipyard is also the power supply for the others.";
		dialogue[34] = "1: Taking this one out will shut down their shipyards for good.";
		dialogue[35] = "0: Then what?";
		
		dialogue[36] = "1: We have other plans, but you know anything can happen it is best to focus on one mission.";
		dialogue[37] = "1: For now.";
		dialogue[38] = "0: Very well. It sounds like I dont really have a choice.";
		dialogue[39] = "1: Sadly that is the case, we need you.";
		
		dialogue[40] = "1: Once the Quanar shipyards are destroyed we wont be facing the same enemy we have been.";
		dialogue[41] = "1: The Quanar wont be able to reinforce after heavy casualties.";
		dialogue[42] = "1: And our frontline troops will finally have the chance to make some headway.";
		dialogue[43] = "1: Possibly drive them back a little.";
		
		dialogue[44] = "0: No pressure huh?";
		dialogue[45] = "1: Good luck pilot, HDF out.";
		dialogue[46] = "0: Well Its just me alone against the hordes it seems.";
		dialogue[47] = "1: Don't forget about me Captain.";
		
		//FLASH SCREEN
		dialogue[48] = "0: Of course, I am sorry.";
		dialogue[49] = "1: It is quite alright, so are you ready to head towards the Quanar?";
		dialogue[50] = "0: I am.";
		dialogue[51] = "1: Umm...";
		dialogue[52] = "0: What is it?";
		dialogue[53] = "1: I was wondering what your name was?";
		dialogue[54] = "0: Oh...";
				
		//NAME INPUT
		dialogue[55] = "0: Well, my name is...";
		dialogue[56] = "1: I like it.";
		dialogue[57] = "0: I'm gald you do. So shall we head off now?";
			//change dialogue to players name
		dialogue[58] = "1: Ok " + player.GetMyName() + " we can continue when you want.";
		// dialogue[58], built above from the name stored at Awake, is rebuilt in Opening once a
		// new name is entered.
		dialogue[59] = "0: Very good, let's break through the Quanar and take out the primary shipyard.";
		
		//PRE BOSS
		dialogue[60] = "1: It looks like we've broken through the main defences!";
		dialogue[61] = "0: Alright, let's press on and attack!";
	}
	
	void Start () {
		
		phase = 0;
		spawnTimer = 0;
		levelTimer = 0;
		keyPressed = false;
		showNameBox = false;
		nameTextBox = string.Empty;
		
		// Until Opening sets phase to 1, Update only sits in case 0.
		StartCoroutine("Opening");
		
		soundMgr.PlayMusic(0);
	}
	
	void Update () {
	
		// Paused or game-over frames skip everything, so the spawn and level timers freeze too.
		if(!gui.GetPaused() && !gui.GetGameOver()){
		
			switch(phase){
		
				case 0: //OPENING DIALOGUE
					break;
				
				case 1: //STAGE 1
				
					spawnTimer -= Time.deltaTime;
					levelTimer += Time.deltaTime;
					
					if(spawnTimer <= 0){
					
						// Integer Random.Range excludes the upper bound, so side and type are each
						// 0 or 1.
						int side = Random.Range(0,2);
						int type = Random.Range(0,2);
						// With side 0, enemy type 0 enters from x = -6 or 6 at y = 0, with the
						// edge chosen by type. With side 1, enemy type 1 enters at y = 7 with a
						// random x.
						enemyMgr.SetEnemy((side == 0)? new Vector2(((type == 0) ? -6 : 6), 0) : new Vector2(Random.Range(-5.0f, 5.0f), 7), side);
						// spawnTimer starts at 0, so the first enemy appears on the first stage
						// frame and later ones come every 4 to 7 seconds.
						spawnTimer = Random.Range(4.0f, 7.0f);
						
					}
					
					if(levelTimer >= 120){
					
						StartCoroutine("PreBossDialogue");
						bulletMgr.ClearScreen();
						enemyMgr.ClearScreen();
						// Phase 2 idles while PreBossDialogue runs, and that coroutine sets phase
						// 3 itself.
						phase = 2;
					
					}
					
					break;
					
				case 2: //PRE BOSS
					break;
					
				case 3: //BOSS FIGHT
				
					// boss is assigned in PreBossDialogue before phase becomes 3. GetHealthPct
					// reaches 0 or less once health is gone.
					if(boss.GetHealthPct() <= 0){
					
						boss.GetComponent<L2Boss>().PlayExplosion();
						bulletMgr.ClearScreen();
						enemyMgr.ClearScreen();
						phase = 4;
						// spawnTimer now counts a 5 second delay before the escape, while
						// EndingAttack fires alongside it.
						spawnTimer = 5;
						StartCoroutine(EndingAttack());
						
					}
					
					break;
					
				case 4: //ESCAPE
				
					spawnTimer -= Time.deltaTime;
					
					if(spawnTimer <= 0){
						
						player.ToggleControl();
						// The ship is steered to (0, 10), above the play area, while the
						// background speeds up; phase 5 then waits 7 seconds.
						player.SetMovePos(new Vector2(0, 10));
						background.SetSpeed(3);
						phase = 5;
						spawnTimer = 7;
					}
					
					break;
					
				case 5:
				
					spawnTimer -= Time.deltaTime;
					
					if(spawnTimer <= 0){
						
						vnSystem.ToggleGUI();
						levelMgr.LoadLevel(4);
						// Phase 6 falls to the default case, so the level load is requested only
						// once.
						phase = 6;
						
					}
					
					break;
					
				default:
					break;
			
			}
		
		}
	
	}
	
	IEnumerator Opening(){
	
		vnSystem.SetInDialogue(true);
		player.SetCanShoot(false);
		// The player starts at y = -6 with shooting off and is steered to the origin during the 4
		// second wait before the first line.
		player.transform.localPosition = new Vector3(0, -6, 0);
		if(GameObject.FindGameObjectWithTag("PlayerPod")){
			GameObject.FindGameObjectWithTag("PlayerPod").transform.localPosition = new Vector3(0, -6, 0);
		}
		player.ReloadCharacter();
		player.SetMovePos(new Vector2(0, 0));
		
		yield return new WaitForSeconds(4);
		
		background.SetSpeed(0.25f);
		vnSystem.ToggleUI();
		
		for(int i = 0; i < 60; i++){
			
			string character = dialogue[i][0].ToString();
			// int.Parse throws if an entry's first character is not a digit.
			vnSystem.ChangeSpriteFocus(int.Parse(character));
			
			string displayDialogue = string.Empty;
			for(int j = 3; j < dialogue[i].Length; j++){ //Start pasring at 3 due to dialogue code
				displayDialogue = displayDialogue + dialogue[i][j]; //Set current index to the text for display
			}
			
			vnSystem.ChangeText(displayDialogue);
			
			// Each entry waits for Space or the Shoot button before the next one is shown.
			yield return StartCoroutine(WaitForInput());
			
			//Switch to flash screen
			if(i == 45){
			
				// Runs after entry 45 is confirmed. A flash object spawns, and a tenth of a second
				// later speaker sprite 1 is swapped for one chosen by the player's ship type.
				Instantiate(flashObject);
				
				yield return new WaitForSeconds(0.1f);
				
				vnSystem.ChangeSprite(1, player.GetShipType());
				
			}
			
			// Entry 55 is shown and confirmed first. Then the name box opens, and the loop below
			// waits frame by frame for SetNameString to supply a non-empty string.
			if(i == 55){
			
				ToggleNameBox();
				
				while(nameTextBox == string.Empty){
				
					yield return null;
					
				}
				
				player.SetMyName(nameTextBox);
				// Rebuilt here because the loop reaches entry 58 only three iterations later.
				dialogue[58] = "1: Ok " + nameTextBox + ", we can continue when you want.";
				
				nameTextBox = string.Empty;
				nameBox.text = string.Empty;
				
				ToggleNameBox();
								
			}
			
		}
		
		gui.UpdateCoPilotImage();
		
		// phase becomes 1 only after control, shooting, UI and background are all restored.
		player.ToggleControl();
		player.SetCanShoot(true);
		vnSystem.ToggleUI();
		vnSystem.ToggleGUI();
		vnSystem.SetInDialogue(false);
		
		background.SetSpeed(1.5f);
		
		phase = 1; //Start GamePlay
		
	}
	
	IEnumerator PreBossDialogue(){
	
		vnSystem.SetInDialogue(true);
		player.SetCanShoot(false);
		background.SetSpeed(0.25f);
		
		bulletMgr.ClearScreen();
		enemyMgr.ClearScreen();
		player.ToggleControl();
		vnSystem.ToggleGUI();
		player.SetMovePos(new Vector2(0, 0));
		
		yield return new WaitForSeconds(1);
		
		vnSystem.ToggleUI();
		
		for(int i = 60; i < 62; i++){
			
			string character = dialogue[i][0].ToString();
			vnSystem.ChangeSpriteFocus(int.Parse(character));
			
			string displayDialogue = string.Empty;
			for(int j = 3; j < dialogue[i].Length; j++){ //Start pasring at 3 due to dialogue code
				displayDialogue = displayDialogue + dialogue[i][j]; //Set current index to the text for display
			}
			
			vnSystem.ChangeText(displayDialogue);
			
			yield return StartCoroutine(WaitForInput());
			
		}
		
		player.ToggleControl();
		player.SetCanShoot(true);
		vnSystem.ToggleUI();
		vnSystem.ToggleGUI();
		// The boss's EnemyController is kept for phase 3's health check. phase switches to 3 only
		// after a further second and the music change.
		boss = enemyMgr.SetEnemy(new Vector2(0, 7), 3);
		vnSystem.SetInDialogue(false);
		
		yield return new WaitForSeconds(1);
		soundMgr.PlayMusic(1);
		phase = 3;
		
	}
	
	#region Name Input
	
	/// <summary>
	/// Flips visibility and interactivity together; Opening calls it twice, so the box ends hidden.
	/// </summary>
	void ToggleNameBox(){
	
		showNameBox = !showNameBox;
		nameBoxAnim.SetBool("showTextBox", showNameBox);
		nameBoxAnim.GetComponent<InputField>().interactable = showNameBox;
	
	}
	
	/// <summary>
	/// The only shown writer of a non-empty nameTextBox, which ends Opening's polling loop.
	/// </summary>
	public void SetNameString(string _name){ //BINDED
	
		nameTextBox = _name;
	
	}
	
	#endregion
	
	IEnumerator WaitForInput(){
	
		while(!keyPressed){
		
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Shoot")){
			
				keyPressed = true;
				break;
				
			}
		
			yield return null;
		
		}
	
		// The final yield ends the wait one frame after the press, so that frame's GetKeyDown is
		// not seen again by the next wait.
		keyPressed = false;
		
		yield return null;

	}
	
	/// <summary>
	/// Works like WaitForInput, but it waits for Return or a left click and accepts one only when
	/// both the field text and nameTextBox are non-empty.
	/// </summary>
	IEnumerator WaitForTextBoxFill(){
	
		while(!keyPressed){
		
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0)){
			
				if(nameBox.text != string.Empty && nameTextBox != string.Empty){
					keyPressed = true;
					break;
				}
				
			}
			
			yield return null;
		
		}
	
		keyPressed = false;
		
		yield return null;
	
	}
	
	/// <summary>
	/// Plays five rounds of three bursts, 0.1 s apart, from (0, 3), (-4, 1.5) and (4, 1.5). Each
	/// burst is a ring of ten type 3 bullets 36 degrees apart plus three power-ups. Each round
	/// turns the ring 15 degrees, for 150 bullets and 45 power-ups over about 1.5 seconds.
	/// </summary>
	IEnumerator EndingAttack(){
	
		for(int i = 0; i < 5; i++){
		
			for(int j = 0; j < 10; j++){
				bulletMgr.SetBullet(new Vector2(0, 3), (i * 15.0f) + (j * 36.0f), 2, 1.0f, 3);
			}
			
			for(int j = 0; j < 3; j++){
				powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
			}
			
			yield return new WaitForSeconds(0.1f);
			
			for(int j = 0; j < 10; j++){
				bulletMgr.SetBullet(new Vector2(-4, 1.5f), (i * 15.0f) + (j * 36.0f), 2, 1.0f, 3);
			}
			
			for(int j = 0; j < 3; j++){
				powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
			}
			
			yield return new WaitForSeconds(0.1f);
			
			for(int j = 0; j < 10; j++){
				bulletMgr.SetBullet(new Vector2(4, 1.5f), (i * 15.0f) + (j * 36.0f), 2, 1.0f, 3);
			}
			
			for(int j = 0; j < 3; j++){
				powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
	}
	
}
