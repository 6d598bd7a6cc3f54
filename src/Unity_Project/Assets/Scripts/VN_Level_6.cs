using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives level six: opening dialogue, 300 s of looping spawns, pre-boss dialogue and the boss. It
/// ends with a closing burst of bullets and power-ups, then the load of level 8.
/// </summary>
public class LevelSixLogic : MonoBehaviour {

    //VN system and level settings
    VisualNovelSystem vnSystem;
    int phase;                                  //which part the level is in (dialogue, playing, boss, finished)
    int loopCount;

    bool keyPressed;                            //determines whether the player has moved through dialogue or not


    //Level Objects
    PlayerController player;                    //player object
    EnemyManager enemyMgr;                      //references to managers for logic
    BulletManager bulletMgr;
    LevelManager levelMgr;
    SoundManager soundMgr;
    PowerUpManager powerUpMgr;
    GameGUI gui;
    float spawnTimer;                           //spawning timer, determining when to spawn next one
    float levelTimer;
    EnemyController boss;                       //keeps track of boss object for determining health for phase switch

    BackgroundMovement background;

    //Texts
    string nameTextBox;

    string[] dialogue = new string[18];         //array of dialogue strings (segmented into parts)

    public GameObject flashObject;

    //call before the first frame
    void Awake() {
        vnSystem = gameObject.GetComponent<VisualNovelSystem>();            //references for logic
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
        levelMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>();
        soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
        powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
        gui = this.GetComponent<GameGUI>();
        background = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<BackgroundMovement>();

        dialogue[0] = "1. Good job, " + player.GetMyName() + ".";
        dialogue[1] = "0. I'm trying my best, but I'm not sure if this will ever end.";
        dialogue[2] = "1. From our info, we believe that you're almost through this.";
        dialogue[3] = "1. Just one more wave of enemies--";
        dialogue[4] = "1. " + player.GetMyName() + ", I'm sensing Automaton ships quickly approaching!";
        dialogue[5] = "0. Alright, ready to head out?";
        dialogue[6] = "1. Let's go.";
        dialogue[7] = "1. I don't know how much more of this we can take...";
        dialogue[8] = "0. That should have been the last wave of enemies.";
        dialogue[9] = "1. I think I'm sensing their mothership.";
        dialogue[10] = "1. This one seems off the charts.";
        dialogue[11] = "0. Let's get ready and fight this monstrosity.";
    }

    // Use this for initialization
    void Start () {
        phase = 0;                                                      //start in "dialogue" phase
        loopCount = 0;
        // The first spawn comes 2.5 s into phase 1 and later ones every 1.5 s.
        spawnTimer = 2.5f;
        levelTimer = 0f;
        keyPressed = false;                                             //no keys pressed

        StartCoroutine("Opening");                                       //start opening dialogue
        soundMgr.PlayMusic(0);                                          //start looping background music
    }
	
    // Update is called once per frame
	void Update () {
        if (!gui.GetPaused() && !gui.GetGameOver()) {
            switch (phase) {

                case 0:                         //phase 0: wait until opening dialogue is done, handled in coroutine
                    break;
                case 1:                         //phase 1: opening dialogue worked through, enemies are spawned
                    spawnTimer -= Time.deltaTime;
                    levelTimer += Time.deltaTime;

                    if (spawnTimer <= 0f) {
                        // loopCount 31-39 spawns two type 2 enemies on random sides. 0-30 spawns
                        // one, either type 0 at a random x or type 1 at the centre. A 40-spawn
                        // cycle lasts 60 s: 31 singles, then 9 pairs.
                        if (loopCount > 30) {
                            for (int x = 0; x < 2; x++) {
                                int i = Random.Range(0, 2);
                                enemyMgr.SetEnemy(new Vector2(i == 0 ? 5.5f : -5.5f, Random.Range(0f, 3.5f)), 2);
                            }
                        }
                        else {
                            for (int x = 0; x < 1; x++) {
                                int i = Random.Range(0, 2);
                                enemyMgr.SetEnemy(i == 0 ? new Vector3(Random.Range(-4f, 4f), 6.5f) : new Vector3(0f, 6.5f), i);
                            }
                        }
                        loopCount++;
                        if (loopCount >= 40)
                            loopCount = 0;
                        spawnTimer = 1.5f;
                    }

                    // levelTimer advances only in phase 1 and not while paused, so the boss comes
                    // after 300 s of play, about five spawn cycles.
                    if (levelTimer >= 300f) {
                        StartCoroutine("PreBossDialogue");
                        bulletMgr.ClearScreen();
                        enemyMgr.ClearScreen();
                        phase = 2;
                    }

                    break;

                case 2:                         //phase 2: dialogue before boss fight, handled in coroutine
                    break;

                case 3:                         //phase 3: boss fight, progresses once the boss is destroyed
                    // boss is assigned in PreBossDialogue before phase becomes 3, so it is set
                    // whenever this runs. That order has to stay.
                    if (boss.GetHealthPct() <= 0f) {
                        bulletMgr.ClearScreen();
                        enemyMgr.ClearScreen();
                        phase = 4;
                        // Gives 5 s before control is taken, while EndingAttack itself takes about
                        // 1.5 s.
                        spawnTimer = 5f;
                        StartCoroutine(EndingAttack());
                    }
                    break;
                case 4:
                    spawnTimer -= Time.deltaTime;
                    if (spawnTimer <= 0) {
                        // Pairs with the ToggleControl at the end of the opening. The two calls in
                        // PreBossDialogue pair with each other.
                        player.ToggleControl();
                        player.SetCanShoot(false);
                        player.SetMovePos(new Vector2(0f, 10f));
                        background.SetSpeed(3f);
                        phase = 5;
                        // Level 8 is requested 7 s after the ship is sent to y 10.
                        spawnTimer = 7f;
                    }
                    break;
                case 5:
                    spawnTimer -= Time.deltaTime;
                    if (spawnTimer <= 0) {
                        vnSystem.ToggleGUI();
                        levelMgr.LoadLevel(8);
                        // Phase 6 has no case, so LoadLevel is called only once.
                        phase = 6;
                    }
                    break;
            }
        }
    }

    IEnumerator Opening() {
        vnSystem.SetInDialogue(true);
        player.SetCanShoot(false);


        player.transform.localPosition = new Vector3(0f, -6f, 0f);
        if (GameObject.FindGameObjectWithTag("PlayerPod")) {
            GameObject.FindGameObjectWithTag("PlayerPod").transform.localPosition = new Vector3(0f, -6f, 0f);
        }

        player.ReloadCharacter();
        player.SetMovePos(new Vector2(0f, 0f));
        yield return new WaitForSeconds(4f);
        background.SetSpeed(0.25f);
        vnSystem.ToggleUI();


        //iterate through all the dialogue in the array, also checking for different effects based on dialogue progression
        for (int x = 0; x < 7; x++) {

            //get the next dialogue piece, adjust character focus based on first dialogue index (character), then display rest of the line (actual words), then wait
            string index = dialogue[x][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(index));
            string displayDialogue = string.Empty;
            for (int j = 3; j < dialogue[x].Length; j++) {
                displayDialogue += dialogue[x][j];
            }
            vnSystem.ChangeText(displayDialogue);
            yield return StartCoroutine(WaitForInput());

            //Special Case Dialogue
            if (x == 3) {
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
        phase = 1;
    }


    IEnumerator PreBossDialogue() {
        //set initial settings, reset changes from background changes
        vnSystem.SetInDialogue(true);
        player.SetCanShoot(false);
        background.SetSpeed(0.25f);
        bulletMgr.ClearScreen();
        enemyMgr.ClearScreen();
        player.ToggleControl();
        // Each ToggleUI and ToggleGUI call here has a partner later in this coroutine. Dropping
        // one leaves that element flipped for the boss fight.
        vnSystem.ToggleGUI();
        player.SetMovePos(new Vector2(0f, 0f));
        yield return new WaitForSeconds(1f);
        vnSystem.ToggleUI();


        //iterate through all the dialogue in the array, also checking for different effects based on dialogue progression
        for (int x = 7; x < 12; x++) {
            //get the next dialogue piece, adjust character focus based on first dialogue index (character), then display rest of the line (actual words), then wait
            string index = dialogue[x][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(index));
            string displayDialogue = string.Empty;
            for (int j = 3; j < dialogue[x].Length; j++) {
                displayDialogue += dialogue[x][j];
            }
            vnSystem.ChangeText(displayDialogue);
            yield return StartCoroutine(WaitForInput());
        }
        player.ToggleControl();
        vnSystem.ToggleUI();
        vnSystem.ToggleGUI();
        // The boss spawns 1 s before phase 3 starts checking its health, and the music changes at
        // that point.
        boss = enemyMgr.SetEnemy(new Vector2(0f, 7f), 3);
        vnSystem.SetInDialogue(false);
        player.SetCanShoot(true);
        yield return new WaitForSeconds(1f);
        soundMgr.PlayMusic(1);
        phase = 3;
    }


    //waiting method to determine keypress of player to determine whether dialogue has ended or not
    IEnumerator WaitForInput() {
        while (!keyPressed) {

            //if spacebar pressed or continue button used, key is pressed
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Shoot")) {
                keyPressed = true;
                break;
            }

            yield return null;

        }

        keyPressed = false;                                                     //turn off flag, return
        // One frame passes here so that one press advances only one line.
        yield return null;
    }

    //wait before ending level at the end of the level, throwing in powerups for the player to gain
    IEnumerator EndingAttack() {
        for (int j = 0; j < 5; j++) {
            for (int i = 0; i < 10; i++) {
                // Ten bullets 36 degrees apart make a full ring, and each round j turns the ring
                // by 15 degrees, so j 1, i 2 fires at 87. Three rings per round, 0.1 s apart, each
                // with three power-ups, give 150 bullets and 45 power-ups over 1.5 s.
                bulletMgr.SetBullet(new Vector2(0f, 3f), j * 15f + i * 36f, 2f, 1f, 3);
            }
            for (int i = 0; i < 3; i++) {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5f, 5f), Random.Range(3f, 5f)), 0);
            }
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < 10; i++) {
                bulletMgr.SetBullet(new Vector2(-4f, 1.5f), j * 15f + i * 36f, 2f, 1f, 3);
            }
            for (int i = 0; i < 3; i++) {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5f, 5f), Random.Range(3f, 5f)), 0);
            }
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < 10; i++) {
                bulletMgr.SetBullet(new Vector2(4f, 1.5f), j * 15f + i * 36f, 2f, 1f, 3);
            }
            for (int i = 0; i < 3; i++) {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5f, 5f), Random.Range(3f, 5f)), 0);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

}
