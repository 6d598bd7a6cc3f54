using UnityEngine;
using System.Collections;

/// <summary>
/// Drives level four as a phase machine: 0 opening dialogue, 1 timed waves, 2 pre-boss dialogue, 3
/// boss fight, 4 and 5 exit timers, 6 idle after the next level is requested. The coroutines, not
/// Update, move the phase from 0 to 1 and from 2 to 3.
/// </summary>
public class LevelFourLogic : MonoBehaviour
{
    public GameObject flashObject;

    //visual novel, player, enemy, bullet, and level managers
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

    //var for loop count
    private int loopCount;

    //bool var for checking if key is pressed
    private bool keyPressed;

    //var for the spawn timer
    private float spawnTimer;

    //var for the level timer
    private float levelTimer;

    //var for the name
    private string nameTextBox;

    private EnemyController boss;
    private BackgroundMovement background;

    /// <summary>
    /// Each entry is a speaker digit, two separator characters, then the text. Opening shows
    /// entries 0 to 13 and PreBossDialogue shows 14 to 17.
    /// </summary>
    private string[] dialogue = new string[18];

    //gets necessary components and initializes string variables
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

        dialogue[0] = "1. Fantastic job navigating through that ancient trap.";
        dialogue[1] = "0. Heh, it was nothing... really.";
        dialogue[2] = "1. Well, now that we've reestablished communication, let's get down to business.";
        dialogue[3] = "1. ...";
        dialogue[4] = "1. We've intercepted transmissions from an Uruqai command ship, and we need you to take them out.";
        dialogue[5] = "0. Alright, I s--";
        dialogue[6] = "1. It seems like three alien races will be focusing their attack on us.";
        dialogue[7] = "1. If you can, please try and take them out one-by-one.";
        dialogue[8] = "0. I will try my best.";
        // The name is read once, here in Awake, so player must already be found above, and a later
        // name change does not reach this line.
        dialogue[9] = "1. " + player.GetMyName() + ", I'm rerouting us to the point of interception the commander sent to us.";
        dialogue[10] = "0. Alright, thanks. Any luck on restoring the engines to their full capacity?";
        dialogue[11] = "1. Of course. That's almost finished, and we'll be moving at hyper-speed in no time.";
        dialogue[12] = "0. Sounds great.";
        dialogue[13] = "1. Alright, captain, let's go!";

        dialogue[14] = "1. My scanners are picking up the Uruqai command ship...";
        dialogue[15] = "0. Are you ready?";
        dialogue[16] = "1. I am.";
        dialogue[17] = "0. Alright, let's attack!";
    }

    //sets initial game conditions and starts the opening sequence
    void Start()
    {
        //set initial phase
        phase = 0;
        // The first expiry has loopCount 0, which is a multiple of 40 but not above 10, so it
        // spawns nothing. Regular spawns begin on the second expiry, at about 4 seconds.
        loopCount = 0;

        //set initial timer
        spawnTimer = 2.5f;
        // Counts up during phase 1 only. At 300 seconds the waves stop and the boss dialogue
        // starts.
        levelTimer = 0;

        //set initial key pressed
        keyPressed = false;

        //start opening sequence
        StartCoroutine("Opening");

        //play music
        soundMgr.PlayMusic(0);
    }

    //update function
    void Update()
    {
        //checks for pause game and game over state
        if (!gui.GetPaused() && !gui.GetGameOver())
        {
            //switches phase
            switch (phase)
            {
                //if opening phase, do nothing
                case 0:
                    break;

                //if main stage, count down timers, spawn enemies, and load the ending stage once the timer runs out
                case 1:
                    //decrement spawn timer
                    spawnTimer -= Time.deltaTime;
                    // Both timers run only while the game is neither paused nor over, since the
                    // whole switch sits inside that check.
                    levelTimer += Time.deltaTime;

                    //if the timer runs out, spawn an enemy, setting the enemy pos to top of screen,
                    //reset the timer, and increment the loop counter
                    if (spawnTimer <= 0)
                    {
                        //big bonus wave
                        if (loopCount % 40 == 0 && loopCount > 10)
                        {
                            // Every 40th expiry spawns ten enemies with 2 as the second SetEnemy
                            // argument, and the single spawn below is skipped on those expiries.
                            // With the 2.5 then 1.5 second timing, this happens at about 62.5,
                            // 122.5, 182.5 and 242.5 seconds.
                            for (int i = 0; i < 10; i++)
                            {
                                // Even i go left and odd i go right, each one further out and
                                // higher: i = 0 gives (-5.5, 2), i = 1 gives (6.0, 2.25), i = 9
                                // gives (10.0, 4.25).
                                enemyMgr.SetEnemy(new Vector2(((i % 2 == 0) ? (-5.5f - (i * 0.5f)) : (5.5f + (i * 0.5f))), 2 + (i) * 0.25f), 2);
                            }
                        }
                        
                        //standard spawn
                        if (loopCount % 40 != 0)
                        {
                            //spawn 1 enemy per loop
                            for (int i = 0; i < 1; i++)
                            {
                                // Integer Random.Range excludes its upper bound, so the second
                                // argument is 0 or 1.
                                enemyMgr.SetEnemy(new Vector2(Random.Range(-3.5f, 3.5f), 6.5f), Random.Range(0, 2));
                            }
                        }

                        loopCount++;
                        // The timer is reset rather than reduced, so leftover frame time is
                        // dropped and each gap is at least 1.5 seconds.
                        spawnTimer = 1.5f;
                    }

                    //once timer runs out, start pre-boss dialogue
                    if (levelTimer >= 300)
                    {
                        // Setting phase 2 in the same frame stops this check from starting the
                        // coroutine again. PreBossDialogue sets phase 3 only after boss is
                        // assigned.
                        StartCoroutine("PreBossDialogue");
                        bulletMgr.ClearScreen();
                        enemyMgr.ClearScreen();
                        phase = 2;
                    }
                    break;

                //next is the transition screen, so do nothing yet
                case 2:
                    break;

                //wait until the first boss is defeated to start the ending stage
                case 3:
                    //when the boss is defeated, clear the main screen, change phase to transition, and play ending music
                    if (boss.GetHealthPct() <= 0)
                    {
                        // Moving to phase 4 makes this block run once.
                        bulletMgr.ClearScreen();
                        enemyMgr.ClearScreen();
                        phase = 4;
                        // Five seconds covers EndingAttack, which lasts about 1.5 seconds, before
                        // the player is sent off screen.
                        spawnTimer = 5.0f;

                        StartCoroutine(EndingAttack());
                    }
                    break;

                case 4:
                    //decrement timers
                    spawnTimer -= Time.deltaTime;

                    //after 5 seconds, move the player off screen and move to next stage
                    if (spawnTimer <= 0)
                    {
                        player.ToggleControl();
                        player.SetCanShoot(false);
                        player.SetMovePos(new Vector2(0, 10));
                        background.SetSpeed(3.0f);
                        phase = 5;
                        // Seven seconds for the exit before the next level is requested.
                        spawnTimer = 7.0f;
                    }
                    break;

                case 5:
                    spawnTimer -= Time.deltaTime;

                    if (spawnTimer <= 0)
                    {
                        vnSystem.ToggleGUI();
                        levelMgr.LoadLevel(6);
                        // Phase 6 falls to the default case, so LoadLevel is called only once.
                        phase = 6;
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
        player.transform.localPosition = new Vector3(0, -6, 0);

        // The pod is optional. FindGameObjectWithTag returns null when nothing has the tag, and
        // that fails this check.
        if (GameObject.FindGameObjectWithTag("PlayerPod"))
        {
            GameObject.FindGameObjectWithTag("PlayerPod").transform.localPosition = new Vector3(0, -6, 0);
        }

        player.ReloadCharacter();
        player.SetMovePos(new Vector2(0, 0));

        yield return new WaitForSeconds(4.0f);

        //slow background movement
        background.SetSpeed(0.25f);

        vnSystem.ToggleUI();

        for (int i = 0; i < 14; i++)
        {
            // The first character must be a digit, or int.Parse throws and the coroutine stops.
            string character = dialogue[i][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(character)); //set image in focus to appropriate character
            string displayDialogue = "";

            // Starts at index 3 to skip the speaker digit and both separators, so "1. ..." shows
            // as "...".
            for (int j = 3; j < dialogue[i].Length; j++)
            {
                displayDialogue += dialogue[i][j];
            }

            //change text to right side
            vnSystem.ChangeText(displayDialogue);

            //increase thruster on cue
            if (i == 12)
            {
                background.SetSpeed(4.0f);
                player.SetThrusterPower(1.0f);
            }

            //wait for player input
            yield return StartCoroutine(WaitForInput());

            //change sprite and play sound when symbiotic register
            if (i == 8)
            {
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

    //pre boss dialogue
    IEnumerator PreBossDialogue()
    {
        vnSystem.SetInDialogue(true);
        player.SetCanShoot(false);

        //slow background movement
        background.SetSpeed(0.25f);

        //clear bullets before boss
        bulletMgr.ClearScreen();
        enemyMgr.ClearScreen();

        //disable player
        player.ToggleControl();
        vnSystem.ToggleGUI();

        player.SetMovePos(new Vector2(0, 0));

        yield return new WaitForSeconds(1.0f);

        vnSystem.ToggleUI();

        for (int i = 14; i < 18; i++)
        {
            string character = dialogue[i][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(character));
            string displayDialogue = "";

            for (int j = 3; j < dialogue[i].Length; j++)
            {
                displayDialogue += dialogue[i][j];
            }

            vnSystem.ChangeText(displayDialogue);

            yield return StartCoroutine(WaitForInput());
        }

        player.ToggleControl();
        vnSystem.ToggleUI();
        vnSystem.ToggleGUI();

        boss = enemyMgr.SetEnemy(new Vector2(0, 7), 3);

        vnSystem.SetInDialogue(false);
        player.SetCanShoot(true);

        yield return new WaitForSeconds(1.0f);

        //start boss stage
        soundMgr.PlayMusic(1);
        phase = 3;
    }

    /// <summary>
    /// Returns once Space or the Shoot button is pressed down, checking once per frame.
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
        // GetKeyDown stays true for the rest of the frame. Waiting one more frame keeps the same
        // press from also ending the next line's wait.
        yield return null;
    }

    /// <summary>
    /// Fires five rounds from three points, 0.1 seconds apart, with three power-ups after each
    /// burst. That is 150 bullets and 45 power-ups over about 1.5 seconds.
    /// </summary>
    IEnumerator EndingAttack()
    {
        for(int i = 0; i < 5; i++)
        {
            for(int j = 0; j < 10; j++)
            {
                // j * 36 spreads ten bullets over 0 to 324, and i * 15 shifts each round, so round
                // 4 covers 60 to 384.
                bulletMgr.SetBullet(new Vector2(0, 3), (i * 15) + (j * 36), 2, 1, 3);
            }

            //spawn power ups
            for(int j = 0; j < 3; j++)
            {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
            }

            yield return new WaitForSeconds(0.1f);

            for (int j = 0; j < 10; j++)
            {
                bulletMgr.SetBullet(new Vector2(-4, 1.5f), (i * 15) + (j * 36), 2, 1, 3);
            }

            //spawn power ups
            for(int j = 0; j < 3; j++)
            {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
            }

            yield return new WaitForSeconds(0.1f);

            for (int j = 0; j < 10; j++)
            {
                bulletMgr.SetBullet(new Vector2(4, 1.5f), (i * 15) + (j * 36), 2, 1, 3);
            }

            //spawn power ups
            for(int j = 0; j < 3; j++)
            {
                powerUpMgr.SetPowerUp(new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(3.0f, 5.0f)), 0);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
