/*
 * Runs the first level as a phase-driven script. Opening plays the dialogue, pauses for a pilot
 * choice, spawns the boss and only then sets phase 1. From there Update's phase switch watches the
 * boss, starts a closing bullet spread and loads the next level. Opening and Update share the
 * phase field, the boss reference and spawnTimer, so the boss must be assigned before phase
 * becomes 1. Every line waits on WaitForInput, and SelectPilot must be called from outside for
 * Opening to get past entry 10.
 */
using UnityEngine;
using System.Collections;

public class LevelOneLogic : MonoBehaviour
{
    public GameObject flashObject;

    //visual novel,player,enemy,bullet, and level managers
    private VisualNovelSystem vnSystem;
    private PlayerController player;
    private EnemyManager enemyMgr;
    private BulletManager bulletMgr;
    private LevelManager levelMgr;
    private SoundManager soundMgr;
    private PowerUpManager powerUpMgr;
    private GameGUI gui;

    //var for level phase
    private int phase;

    //var for pilot selection
    private int pilotSelect;

    //bool var for checking if key is pressed
    private bool keyPressed;

    //var for the spawn timer
    private float spawnTimer;

    private BackgroundMovement background;
    /// <summary>
    /// Assigned near the end of Opening and read every frame in phase 1, so it must be set before
    /// phase changes to 1.
    /// </summary>
    private EnemyController boss;

    /// <summary>
    /// Each entry holds a speaker digit (0 or 1) at index 0 and its text from index 3 on; Opening
    /// plays all 35 in order.
    /// </summary>
    private string[] dialogue = new string[35];

    /// <summary>
    /// Every manager comes from the one GameController-tagged object; if the Player, GameController
    /// or BackgroundCamera tag is missing, the chained GetComponent call throws a
    /// NullReferenceException.
    /// </summary>
    void Awake()
    {
        vnSystem = gameObject.GetComponent<VisualNovelSystem>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
        levelMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>();
        soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
        powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
        gui = GetComponent<GameGUI>();

        background = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<BackgroundMovement>();

        dialogue[0] = "1: Greetings Pilot!";
        dialogue[1] = "1: Pilot, we have a grave matter for you to deal with, a raiding party has breached the Sol barrier.";
        dialogue[2] = "1: You are the only ship in the vacinity, we need you to head to the following coordinates and intercept the raiders. ";
        dialogue[3] = "0: But… I am not combat ready, I don’t have a symbiot on board.";
        dialogue[4] = "1: Yes… Due to the incident. ";
        dialogue[5] = "1: No matter… We have a translocator functioning we can lock onto your spectral presence and translocate the symbiot to you.";
        dialogue[6] = "0: I am not going to pretend I understood all that, but I thought translocating was risky?";
        dialogue[7] = "1: You have been gone a long time. Now shut down your engines.";
        dialogue[8] = "0: Shutting down… Now.";
        dialogue[9] = "1: Good, now we have a lock...";
        dialogue[10] = "1: I am sending you the data on the two available symbiots, which one do you want?";
        dialogue[11] = "1: Starting Translocation now.";
        dialogue[12] = "1: Once it arrives, proceed to the coordinates.";
        dialogue[13] = "0: What will I be facing?";
        dialogue[14] = "1: Nothing you can’t handle... You will need to break through the automatons.";
        dialogue[15] = "1: Then take out the raider prime.";
        dialogue[16] = "0: Alright, so just a sweep and clear then?";
        dialogue[17] = "1: Yeah... Well... We can talk about that after.";
        dialogue[18] = "0: Errr, or now?";
        dialogue[19] = "1: Starting translocation. Good Hunting Pilot.";
        dialogue[20] = "0: That sounds ominous...";
        dialogue[21] = "1: Ahhhh....";
        dialogue[22] = "1: I feel tingly!";
        dialogue[23] = "0: Wha!... Where did you come from?";
        dialogue[24] = "1: I translocated, silly.";
        dialogue[25] = "0: You’re the symbiot? But... but...";
        dialogue[26] = "0: What happened to the...";
        dialogue[27] = "1: Men?";
        dialogue[28] = "1: They didn’t work out... too unstable.";
        dialogue[29] = "0: Oh.";
        dialogue[30] = "1: So, how far we got to go?";
        dialogue[31] = "0: Not far, I’ll power up.";
        dialogue[32] = "1: No worries on that captain. While we have been talking, I have melded with the ship systems.";
        dialogue[33] = "1: We are good to go!";
        dialogue[34] = "0: Alright, let’s go then.";
    }

    // Use this for initialization
    void Start()
    {
        phase = 0;

        //set initial timer
        spawnTimer = 0;

        //initialize pilot select to something outside of the array
        pilotSelect = -1;

        //set initial key pressed
        keyPressed = false;

        //start opening
        StartCoroutine("Opening");

        //play music
        soundMgr.PlayMusic(0);
    }

    // Update is called once per frame
    void Update()
    {
        //check for game states
        if (!gui.GetPaused() && !gui.GetGameOver())
        {
            // Phases: 0 opening, 1 boss fight, 2 five-second wait during the barrage, 3
            // seven-second fly-off, 4 idle after the load request. While paused or after game
            // over, the switch is skipped, so these countdowns stop.
            switch (phase)
            {
                //if opening, do nothing
                case 0:
                    break;

                //if main stage, check for boss' defeat to load next level
                case 1:
                    spawnTimer -= Time.deltaTime;

                    //wait until the boss is defeated to start ending stage
                    if (boss.GetHealthPct() <= 0)
                    {
                        //change phase, clear screen, and start ending attack
                        phase = 2;
                        // EndingAttack ends after about 1.5 seconds (5 rounds of three 0.1-second
                        // bursts), well inside this 5-second wait.
                        spawnTimer = 5.0f;
                        // Clearing is done before EndingAttack starts so the barrage it spawns is
                        // not removed with the rest.
                        bulletMgr.ClearScreen();
                        enemyMgr.ClearScreen();

                        StartCoroutine(EndingAttack());
                    }
                    break;

                //wait to load another level
                case 2:
                    spawnTimer -= Time.deltaTime;

                    //after 5 seconds, move the player off screen and move to next stage
                    if (spawnTimer <= 0)
                    {
                        // Sends the ship to y = 10, above the boss spawn height of 7, while the
                        // background speeds up.
                        player.ToggleControl();
                        player.SetMovePos(new Vector2(0, 10));
                        background.SetSpeed(3.0f);
                        spawnTimer = 7.0f;
                        phase = 3;
                    }
                    break;

                case 3:
                    spawnTimer -= Time.deltaTime;

                    if (spawnTimer <= 0)
                    {
                        vnSystem.ToggleGUI();
                        // Setting phase 4 right after the load request keeps this branch from
                        // asking for the level again on later frames.
                        levelMgr.LoadLevel(3);
                        phase = 4;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    //coroutine function for opening dialogue
    IEnumerator Opening()
    {
        vnSystem.SetInDialogue(true);
        player.SetCanShoot(false);

        //set initial movement
        player.SetMovePos(new Vector2(0, 0));

        // Gives the ship four seconds to reach (0, 0) before the dialogue box opens.
        yield return new WaitForSeconds(4.0f);

        vnSystem.ToggleUI();

        for (int i = 0; i < dialogue.Length; i++)
        {
            // Example: "0: Oh." gives digit 0 for the sprite focus, and copying from index 3 gives
            // "Oh."; int.Parse throws if an entry does not start with a digit.
            string character = dialogue[i][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(character)); //set focus image to appropriate character
            string displayDialogue = "";

            for (int j = 3; j < dialogue[i].Length; j++)
            {
                displayDialogue += dialogue[i][j];
            }

            vnSystem.ChangeText(displayDialogue);

            //toggle thruster on cue
            if (i == 8)
            {
                // The thruster is toggled here and again at entry 32, so the two calls must stay
                // paired.
                player.ToggleThurster();
                background.SetSpeed(0.1f);
            }

            //toggle thruster on cue
            if (i == 32)
            {
                player.ToggleThurster();
                background.SetSpeed(1.0f);
            }

            yield return StartCoroutine(WaitForInput());

            //wait for pilot selection
            if (i == 10)
            {
                // Once entry 10 is confirmed, the dialogue UI is hidden and the pilot box shown.
                // The loop then checks once per frame until SelectPilot stores an index of 0 or
                // more, and flips both back.
                vnSystem.ToggleUI();
                vnSystem.TogglePilotBox();

                while (pilotSelect < 0)
                {
                    yield return null;
                }

                vnSystem.ToggleUI();
                vnSystem.TogglePilotBox();
            }

            //change sprite and play sound when symbiotic register
            if (i == 20)
            {
                // The flash is spawned first, and 0.25 seconds later slot 1 and the player sprite
                // switch to pilotSelect; the wait at entry 10 makes sure it is already set.
                Instantiate(flashObject);
                yield return new WaitForSeconds(0.25f);
                vnSystem.ChangeSprite(1, pilotSelect);

                //swaps sprite, arms, shield strength, and weapon type
                player.SwitchSprite(pilotSelect);
            }
        }

        gui.UpdateCoPilotImage();
        player.ToggleControl();
        player.SetCanShoot(true);
        vnSystem.ToggleUI();

        //spawn boss and start main stage
        boss = enemyMgr.SetEnemy(new Vector2(0, 7), 0);

        // The boss is assigned above, so phase 1 can read its health; the 10-second wait shows the
        // tutorial text before phase 1 starts.
        spawnTimer = 10.0f;
        player.GetComponentInChildren<TutorialText>().enabled = true;
        vnSystem.ToggleGUI();

        yield return new WaitForSeconds(10.0f);
        vnSystem.SetInDialogue(false);
        phase = 1;
    }

    //set pilot pos as index passed
    public void SelectPilot(int index)
    {
        // Any index of 0 or more ends the wait in Opening, and a later call just overwrites both
        // the choice and the ship type.
        pilotSelect = index;
        player.SetShipType(index);
    }

    /// <summary>
    /// Checks once per frame for Space or the Shoot button. After a press it resets keyPressed and
    /// yields one more frame, so the caller's next wait starts a frame later and cannot count the
    /// same key-down twice.
    /// </summary>
    IEnumerator WaitForInput()
    {
        //read mouse button or key press to continue dialogue
        while (!keyPressed)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Shoot"))
            {
                keyPressed = true;
                break;
            }
            yield return null;
        }

        keyPressed = false;
        yield return null;
    }

    /// <summary>
    /// Five rounds of three bursts, fired from (0, 3), (-4, 1.5) and (4, 1.5), each with 10 bullets
    /// and 3 power-ups: 150 bullets and 45 power-ups in all.
    /// </summary>
    IEnumerator EndingAttack()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Within a burst the second argument steps by 36 (0 to 324), and each round adds
                // 15; for round 2, bullet 3 it is 30 + 108 = 138.
                bulletMgr.SetBullet(new Vector2(0, 3), (i * 15) + (j * 36), 2, 1, 3);
            }

            //spawn power ups
            for (int j = 0; j < 3; j++)
            {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
            }

            yield return new WaitForSeconds(0.1f);

            for (int j = 0; j < 10; j++)
            {
                bulletMgr.SetBullet(new Vector2(-4, 1.5f), (i * 15) + (j * 36), 2, 1, 3);
            }

            //spawn power ups
            for (int j = 0; j < 3; j++)
            {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
            }

            yield return new WaitForSeconds(0.1f);

            for (int j = 0; j < 10; j++)
            {
                bulletMgr.SetBullet(new Vector2(4, 1.5f), (i * 15) + (j * 36), 2, 1, 3);
            }

            //spawn power ups
            for (int j = 0; j < 3; j++)
            {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
