/*
 * Runs the final level. Opening plays seven lines with a scripted beam hit, camera noise and
 * screen shake, then spawns the boss and sets phase 1. Update's phase 1 watches the boss's health;
 * when it reaches zero, Update clears the screen, moves phase to a value no case handles and
 * starts the closing dialogue. That dialogue saves the score and loads the next level. The phase
 * field and the boss reference link the coroutines to Update.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class LevelSevenLogic : MonoBehaviour
{
    public GameObject flashObject;
    /// <summary>
    /// Spawned at (0, 6) and turned 180 degrees about z for the hit in Opening.
    /// </summary>
    public GameObject beam;
    /// <summary>
    /// Spawned at the player's position one second after the beam.
    /// </summary>
    public GameObject beamHit;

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

    //bool var for checking if key is pressed
    private bool keyPressed;

    //var for the name
    private string nameTextBox;

    private EnemyController boss;
    private BackgroundMovement background;
    /// <summary>
    /// Switched on only for the hit and screen shake in Opening.
    /// </summary>
    private NoiseAndScratches communicationEffect;

    /// <summary>
    /// Same layout as the other scripts: speaker digit at index 0, text from index 3. Opening reads
    /// entries 0 to 6 and PreBossDialogue reads 7 to 11.
    /// </summary>
    private string[] dialogue = new string[18];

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
        // GetComponent returns null if the main camera has no NoiseAndScratches, and Opening would
        // then fail when it sets enabled.
        communicationEffect = Camera.main.GetComponent<NoiseAndScratches>();

        dialogue[0] = "1. Alright. We just got confirmation that the motherships of all three fleets have been destroyed.";
        dialogue[1] = "1. Furthermore, it seems like this war is well within our reaches now.";
        dialogue[2] = "0. I'd like to think that there is not much left out here...";
        // The name is read once, here in Awake, so a name set later does not appear in this line.
        dialogue[3] = "1. " + player.GetMyName() + ", what was that?!";
        dialogue[4] = "1. We've been hit!";
        dialogue[5] = "0. Are we... is everything okay?";
        dialogue[6] = "1. I think so... let me try to regain power. We don't have time to send out a signal.";
        dialogue[7] = "1. I just got confirmation that we just beat the leader of this alien attack. ";
        dialogue[8] = "0. So, that means...?";
        dialogue[9] = "1. Yes. This war is over.";
        dialogue[10] = "1. Ready to head back home?";
        dialogue[11] = "0. Let's go!";
    }

    //sets initial game conditions and starts the opening sequence
    void Start()
    {
        //set initial phase
        phase = 0;

        //set initial key pressed
        keyPressed = false;

        //start opening sequence
        StartCoroutine("Opening");

        //play music
        soundMgr.PlayMusic(0);
        // The level starts at speed 3; the hit slows it to 0.1, and entry 6 raises it to 2.5.
        background.SetSpeed(3.0f);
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

                //wait until boss is defeated to advance to the next stage
                case 1:
                    if (boss.GetHealthPct() <= 0)
                    {
                        bulletMgr.ClearScreen();
                        enemyMgr.ClearScreen();
                        // Phase moves to 4, which no case handles, before the closing routine
                        // starts, so this check cannot start it again while health stays at zero
                        // or below.
                        phase = 4;

                        StartCoroutine(PreBossDialogue());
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
        // Ship and pod start at (0, -6) and are then sent to (0, 0), so the four-second wait shows
        // them flying in.
        player.transform.localPosition = new Vector3(0, -6, 0);

        // The pod is moved only if an object tagged PlayerPod exists.
        if (GameObject.FindGameObjectWithTag("PlayerPod"))
        {
            GameObject.FindGameObjectWithTag("PlayerPod").transform.localPosition = new Vector3(0, -6, 0);
        }

        player.ReloadCharacter();
        player.SetMovePos(new Vector2(0, 0));

        yield return new WaitForSeconds(4.0f);

        vnSystem.ToggleUI();

        for (int i = 0; i < 7; i++)
        {
            string character = dialogue[i][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(character)); //set image in focus to appropriate character
            string displayDialogue = "";

            for (int j = 3; j < dialogue[i].Length; j++)
            {
                displayDialogue += dialogue[i][j];
            }

            //change text to right side
            vnSystem.ChangeText(displayDialogue);

            //wait for player input
            yield return StartCoroutine(WaitForInput());

            //trigger screen effects when ship is hit
            if (i == 2)
            {
                //beam cleanse effect
                GameObject newBeam = Instantiate(beam, new Vector3(0, 6), Quaternion.identity);
                // The hit effect follows one second after the beam appears above the player.
                newBeam.transform.localEulerAngles = new Vector3(0, 0, 180);
                yield return new WaitForSeconds(1.0f);

                //hit effect
                Instantiate(beamHit, player.transform.position, Quaternion.identity); //hit effect
                communicationEffect.enabled = true; //come relic corruption effect
                background.SetSpeed(0.1f); //slow down ship movement

                //toggle throttle
                player.SetThrusterPower(0.5f);

                //shake screen
                yield return StartCoroutine(ShakeScreen(50));
                // Turned off only after ShakeScreen's 50 frames, because the yield waits for that
                // coroutine to finish.
                communicationEffect.enabled = false; //come relic corruption effect
            }

            //fix co-pilot sprite when he gets back
            if (i == 3)
            {
                // After entry 3 is confirmed, a flash covers the swap of slot 1 to the player's
                // ship type 0.1 seconds later.
                Instantiate(flashObject);
                yield return new WaitForSeconds(0.1f);
                vnSystem.ChangeSprite(1, player.GetShipType());
            }

            //toggle thruster on cue
            if (i == 6)
            {
                background.SetSpeed(2.5f);
                player.SetThrusterPower(1.0f);
            }
        }

        gui.UpdateCoPilotImage();
        player.ToggleControl();
        player.SetCanShoot(true);
        vnSystem.ToggleUI();
        vnSystem.ToggleGUI();
        // The boss (type 3, at (0, 7)) is assigned before phase becomes 1, which Update needs in
        // order to read its health.
        vnSystem.SetInDialogue(false);

        //set boss entity at the end
        boss = enemyMgr.SetEnemy(new Vector2(0, 7), 3);

        //start main stage
        phase = 1;
    }

    /// <summary>
    /// Runs after the boss is beaten. It freezes the player and plays entries 7 to 11, then sends
    /// the ship to y = 10. One second later it saves the score and loads level 9. ToggleControl,
    /// ToggleUI and ToggleGUI are each called twice, so each ends as it started.
    /// </summary>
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

        for (int i = 7; i < 12; i++)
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

        vnSystem.SetInDialogue(false);
        player.SetMovePos(new Vector2(0, 10));
        background.SetSpeed(3.0f);

        //save score
        yield return new WaitForSeconds(1.0f);
        // The score is saved before LoadLevel is called.
        player.SaveScore();
        levelMgr.LoadLevel(9);
    }

    /// <summary>
    /// One Space or Shoot press per line; the extra frame at the end stops a single press from
    /// moving past two lines.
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

    IEnumerator EndingAttack()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 10; j++)
            {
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

    //method for shaking the screen
    IEnumerator ShakeScreen(int length)
    {
        // For length frames, both cameras get random absolute x and y (main within ±0.25,
        // background within ±10) and keep their z; with 50 the shake lasts 50 frames at any frame
        // rate. The saved positions are put back afterward, which is what returns each camera to
        // its original x and y.
        GameObject bgCamera = GameObject.FindGameObjectWithTag("BackgroundCamera");

        Vector3 mainCameraPos = Camera.main.transform.position;
        Vector3 backgroundCameraPos = bgCamera.transform.position;

        for (int i = 0; i < length; i++)
        {
            Camera.main.transform.position = new Vector3(Random.Range(-0.25f, 0.25f), Random.Range(-0.25f, 0.25f), mainCameraPos.z);
            bgCamera.transform.position = new Vector3(Random.Range(-10.0f, 10.0f), Random.Range(-10.0f, 10.0f), backgroundCameraPos.z);
            yield return null;
        }

        Camera.main.transform.position = mainCameraPos;
        bgCamera.transform.position = backgroundCameraPos;
        yield return null;
    }
}
