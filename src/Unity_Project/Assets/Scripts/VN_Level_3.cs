using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives level three: opening dialogue with a weapon choice, 30 timed waves, then closing dialogue
/// and the load of level 5. Phase 0 is the opening, 1 the waves, 2 the closing, and 3 and 4 wait
/// for the load.
/// </summary>
public class LevelThreeLogic : MonoBehaviour {

    //VN system and level settings
    VisualNovelSystem vnSystem;
    int phase;                                  //which part the level is in (dialogue, playing, ending)
    int waveCount;

    bool keyPressed;                            //determines whether the player has moved through dialogue or not


    //Level Objects
    PlayerController player;                    //player object
    EnemyManager enemyMgr;                      //references to managers for logic
    BulletManager bulletMgr;
    LevelManager levelMgr;
    SoundManager soundMgr;
    GameGUI gui;
    float levelTimer;                           //timer to determine when to spawn the next wave

    //Texts
    string nameTextBox;

    /// <summary>
    /// Each entry is a speaker digit, a separator and a space, then the text. The readers parse
    /// character 0 as the speaker and show the text from character 3 on. Entries 0-43 are the
    /// opening and 44 onward the ending.
    /// </summary>
    string[] dialogue = new string[47];         //array of dialogue strings (segmented into parts)
    UnityStandardAssets.ImageEffects.NoiseAndScratches communicationEffect;
    BackgroundMovement background;

    public GameObject flashObject;
    public GameObject beam;
    public GameObject beamHit;
    public GameObject weaponIgnite;

    /// <summary>
    /// Stays -1 until SetWeaponChoice is called, and the opening waits on it. A choice of 0 brings
    /// weapons back and adds extra enemies to the waves. Any other value keeps shooting off for the
    /// whole level.
    /// </summary>
    int weaponChoice;
    public Animator selectAnim;

    //call before the first frame
    void Awake() {
        vnSystem = gameObject.GetComponent<VisualNovelSystem>();            //references for logic
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
        levelMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>();
        soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
        gui = this.GetComponent<GameGUI>();
        background = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<BackgroundMovement>();
        communicationEffect = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>();

        dialogue[0] = "1: Congratulations, we have seen an immediate effect on the frontlines.";
        dialogue[1] = "1: Already Quanar are not as cavalier as previously with more ships being held in reserve.";
        dialogue[2] = "0: I am glad it is working out...";
        dialogue[3] = "1: We have been hit!";
        dialogue[4] = "0: Hit with what?";
        dialogue[5] = "1: An energy dampener, I think we have gone into a tricky area of space.";
        dialogue[6] = "0: A tricky area of space... Can you be more specific.";
        dialogue[7] = "1: That was a booby trap, we triggered the beam by entering this area.";
        dialogue[8] = "0: And that cut our speed.";
        dialogue[9] = "1: Our speed, our weapons, our communications, everything.";
        dialogue[10] = "0: We are defenceless? and Adrift?";
        dialogue[11] = "1: Yes... But, hold on I can get thrusters working.";
        dialogue[12] = "0: Good get us out of here.";
        dialogue[13] = "1: Plotting the quickest route out of here...";
        dialogue[14] = "1: ...";
        dialogue[15] = "1: Oh now, this doesn't look good.";
        dialogue[16] = "0: What now?";
        dialogue[17] = "1: the area is surrounded by a huge amount of automated defence systems.";
        dialogue[18] = "0: But why?";
        dialogue[19] = "1: I don't know, the energy signatures are strange.";
        dialogue[20] = "1: I dont think these are associated with our enemies.";
        dialogue[21] = "0: What are you saying?";
        dialogue[22] = "0: Is this just bad luck?";
        dialogue[23] = "1: Yeah I think we have wondered into some kind of ancient kill zone.";
        dialogue[24] = "0: Seems like a bit of a co-incidence.";
        dialogue[25] = "1: Its possible our enemies setup the shipyards near this for some reason.";
        dialogue[26] = "1: But I dont see a reason why they would.";
        dialogue[27] = "0: So what are our choices.";
        dialogue[28] = "1: Well we have minimal thrusters, we can plot a course out of the area.";
        dialogue[29] = "1: But with minimal thrusters and no weapons.";
        dialogue[30] = "1: We will have to avoid taking damage from the automated sentries.";
        dialogue[31] = "0: And the other choice?";
        dialogue[32] = "1: We can wait until the effects wear off and then move forward with our weapon systems.";
        dialogue[33] = "0: Why dont we do that?";
        dialogue[34] = "1: Well...";
        dialogue[35] = "0: Yes?";
        dialogue[36] = "1: Well we are so close to the shipyards.";
        dialogue[37] = "1: I imagine the Quanar and their allies have us on their scanners.";
        dialogue[38] = "0: And are sending troops?";
        dialogue[39] = "1: Most likely... If we wait here.";
        dialogue[40] = "1: We will still have to go through the same automated defences.";
        dialogue[41] = "1: However, chances are there will be the Quanar and others as well.";
        dialogue[42] = "0: So we will have to fight our way through, worrying about the automated defences.";
        dialogue[43] = "0: As well as the enemies. But we will have weapons... Yes.";
        dialogue[44] = "1: We seem to have bypassed this area.";
        dialogue[45] = "0: Yeah...";
        dialogue[46] = "1: Let's keep pressing forward.";
    }

    // Use this for initialization
    void Start() {
        phase = 0;                                                          //start in "dialogue" phase
        waveCount = 0;
        levelTimer = 0f;
        keyPressed = false;                                                 //no keys pressed
        weaponChoice = -1;
        // Started by name, so renaming Opening only fails at run time.
        StartCoroutine("Opening");                                          //start opening dialogue

        soundMgr.PlayMusic(0);                                              //start looping background music
    }

    // Update is called once per frame
    void Update() {
        // Pause and game over freeze all phase logic, the wave timer included.
        if (!gui.GetPaused()&&!gui.GetGameOver()) {
            switch (phase) {
                case 0:                                 //wait until opening dialogue is done, handled in coroutine

                    break;
                case 1:                                 //main stage phase, enemies are spawned in waves

                    levelTimer += Time.deltaTime;

                    // One wave per 3 s of unpaused play, so the first comes 3 s after phase 1
                    // begins.
                    if (levelTimer >= 3f) {

                        if (waveCount >=0 && waveCount < 30) {
                            // Waves 0-29 alternate sides, even at x -3.5 and odd at 3.5. Waves 0,
                            // 6, 12, 18 and 24 add one more at a random x.
                            enemyMgr.SetEnemy(new Vector2((waveCount % 2 == 0) ? -3.5f : 3.5f, 6f), 0);
                            if (waveCount % 6 == 0) {
                                enemyMgr.SetEnemy(new Vector2(Random.Range(-3.4f, 3.4f), 6f), 0);
                            }
                        }

                        // Checked before the increment, so the 31st tick, about 90 s in, ends the
                        // waves instead of spawning.
                        if (waveCount >= 30) {
                            enemyMgr.ClearScreen();
                            bulletMgr.ClearScreen();
                            player.ToggleControl();
                            player.SetMovePos(new Vector2(0f, 0f));
                            StartCoroutine(EndDialogue());
                            phase = 2;
                        }
                        // With weapons on, waves 0, 7, 14, 21 and 28 also add either a type 1
                        // enemy from a side edge at x ±6 or a type 3 from the top. Integer
                        // Random.Range excludes its upper bound, so type and side are each 0 or 1.
                        if (waveCount % 7 == 0 && weaponChoice == 0) {
                            int type = Random.Range(0, 2);
                            int side = Random.Range(0, 2);
                            enemyMgr.SetEnemy(type == 0 ? new Vector2(side == 0 ? -6 : 6, 0) : new Vector2(Random.Range(-5f, 5f), 7), type == 0 ? 1 : 3);
                        }
                        waveCount++;
                        levelTimer = 0f;
                    }


                    break;
                case 2:                                 //ending dialogue, handled in coroutine

                    break;
                case 3:                                 //all dialogue is done, wait until level has ended and initialize new level

                    // Phase 3 is set by EndDialogue before its final wait, and moving to 4 keeps
                    // this branch from running twice.
                    phase = 4;
                    break;
                case 4:                                 //waiting until new level loads, end

                    break;
            }
        }
    }

    

    //at start of level, iterate through dialogue, switching sentences when space is pressed, until dialogue is finished and progress into levels
    IEnumerator Opening() {

        //initial settings and corrections from previous levels
        vnSystem.SetInDialogue(true);
        player.SetCanShoot(false);

        player.transform.localPosition = new Vector3(0f, -6f, 0f);
        // The pod is moved with the player only when one exists.
        if (GameObject.FindGameObjectWithTag("PlayerPod")) {
            GameObject.FindGameObjectWithTag("PlayerPod").transform.localPosition = new Vector3(0f, -6f, 0f);
        }

        player.ReloadCharacter();
        player.SetMovePos(new Vector2(0f, 0f));
        yield return new WaitForSeconds(4f);
        vnSystem.ToggleUI();


        //iterate through all the dialogue in the array, also checking for different effects based on dialogue progression
        for (int x = 0; x < 44; x++) {

            //get the next dialogue piece, adjust character focus based on first dialogue index (character), then display rest of the line (actual words), then wait
            string index = dialogue[x][0].ToString();
            // int.Parse throws FormatException if an entry does not start with a digit. An entry
            // of 3 characters or fewer shows as empty text.
            vnSystem.ChangeSpriteFocus(int.Parse(index));
            string displayDialogue = string.Empty;
            for (int j = 3; j < dialogue[x].Length; j++) {
                displayDialogue += dialogue[x][j];
            }
            vnSystem.ChangeText(displayDialogue);
            yield return StartCoroutine(WaitForInput());


            //Special Case Dialogue
            if (x == 2) {
                Instantiate(beam, new Vector3(0f, -6f), Quaternion.identity);
                yield return new WaitForSeconds(1f);
                Instantiate(beamHit, player.transform.position, Quaternion.identity);
                player.SetThrusterPower(0.2f);
                player.ToggleThurster();
                communicationEffect.enabled = true;
                background.SetSpeed(0.1f);
                yield return StartCoroutine(ShakeScreen(50));
                Instantiate(flashObject);
                yield return new WaitForSeconds(0.25f);
                vnSystem.ChangeSprite(1, player.GetShipType());
                communicationEffect.enabled = false;
            }
            if (x == 12) {
                player.ToggleThurster();
                background.SetSpeed(0.5f);
            }
            // After the last opening line the dialogue UI hides and the selection shows. The loop
            // then polls every frame until weaponChoice is non-negative.
            if (x == 43) {
                selectAnim.SetBool("isShowing", true);
                vnSystem.ToggleUI();
                while (weaponChoice < 0) {
                    yield return null;
                }
                selectAnim.SetBool("isShowing", false);
            }


        }
        gui.UpdateCoPilotImage();
        player.SetMoveSpeed(1.5f);
        // Pairs with the ToggleControl in Update that ends the waves.
        player.ToggleControl();
        vnSystem.ToggleGUI();
        // Set before the ignition sequence, so waves start while shooting is still off.
        phase = 1;
        if (weaponChoice == 0) {
            for (int i = 0; i < 3; i++) {
                // Shakes of 0, 5 and 10 frames, 2 s apart, so they do not overlap at normal frame
                // rates. An overlapping shake would save an already shaken camera position as its
                // restore point.
                StartCoroutine(ShakeScreen(i * 5));
                Instantiate(weaponIgnite, player.transform.position, Quaternion.identity);
                yield return new WaitForSeconds(2f);
            }
            StartCoroutine(ShakeScreen(25));
            Instantiate(weaponIgnite, player.transform.position, Quaternion.identity);
            vnSystem.SetInDialogue(false);
            player.SetCanShoot(true);
        }
        else {
            vnSystem.SetInDialogue(false);
            player.SetCanShoot(false);
        }
    }

    IEnumerator EndDialogue() {
        //set initial settings, reset changes from background changes
        vnSystem.SetInDialogue(true);
        player.SetCanShoot(false);
        // This ToggleGUI pairs with the one at the end of the opening. The two ToggleUI calls in
        // this coroutine pair with each other.
        vnSystem.ToggleGUI();
        vnSystem.ToggleUI();

        for (int x = 44; x < dialogue.Length; x++) {
            //get the next dialogue piece, adjust character focus based on first dialogue index (character), then display rest of the line (actual words), then wait
            string index = dialogue[x][0].ToString();
            vnSystem.ChangeSpriteFocus(int.Parse(index));
            string displayDialogue = string.Empty;
            for (int j=3;j<dialogue[x].Length;j++) {
                displayDialogue += dialogue[x][j];
            }
            vnSystem.ChangeText(displayDialogue);
            yield return StartCoroutine(WaitForInput());

        }

        player.SetMovePos(new Vector2(0f, 6f));
        background.SetSpeed(3f);
        // Set before the 2.5 s wait, after which Update moves straight on to phase 4.
        phase = 3;
        vnSystem.ToggleUI();
        yield return new WaitForSeconds(2.5f);
        // Level 5 is requested 2.5 s after the ship is sent to y 6 and the background is sped up
        // to 3.
        levelMgr.LoadLevel(5);
        yield return null;
    }
    public void SetWeaponChoice(int index) {
        weaponChoice = index;
    }

    //waiting method to determine keypress of player to determine whether dialogue has ended or not
    IEnumerator WaitForInput() {
        // Polls every frame, and either Space or the Shoot button continues.
        while (!keyPressed) {

            //if spacebar pressed or continue button used, key is pressed
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Shoot")) {
                keyPressed = true;
                break;
            }

            yield return null;

        }

        keyPressed = false;                                     //turn off flag, return
        // Lets a frame pass before the caller shows the next line. GetKeyDown stays true for the
        // whole frame of a press, so this way one press advances only one line.
        yield return null;
    }


    //shake screen for the given number of frames
    IEnumerator ShakeScreen(int length) {
        GameObject bgCamera = GameObject.FindGameObjectWithTag("BackgroundCamera");
        Vector3 mainCameraPos = Camera.main.transform.position;
        Vector3 backgroundCameraPos = bgCamera.transform.position;

        for (int i = 0; i < length; i++) {

            // Positions are absolute around the origin, not offsets from the saved ones, which are
            // put back at the end.
            Camera.main.transform.position = new Vector3(Random.Range(-0.25f, 0.25f), Random.Range(-0.25f, 0.25f), mainCameraPos.z);
            bgCamera.transform.position = new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), backgroundCameraPos.z);

            yield return null;
        }
        Camera.main.transform.position = mainCameraPos;
        bgCamera.transform.position = backgroundCameraPos;
        yield return null;
    }
}
