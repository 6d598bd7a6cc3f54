/*
 * Runs the in-game HUD and the freeze behind pause and game over. Update refreshes the parts,
 * score, multiplier and lives text from PlayerController each frame, toggles pause on Escape, and
 * starts game over once health reaches zero. Both states freeze the scene in the same way: they
 * disable enemy, power-up, pod, laser and player components, halt bullets through BulletManager,
 * stop the background and enable the blur. Level scripts poll GetPaused and GetGameOver to halt
 * their own logic. Awake finds its collaborators by tag, so those tagged objects must exist when
 * this object wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameGUI : MonoBehaviour {
	public Animator pauseAnim;
	public Animator gameOverAnim;
	
	private Blur blur;
	
	private BulletManager bulletMgr;
	private SoundManager soundMgr;
	
	private PlayerController player;
	private VisualNovelSystem vnSystem;
	private BackgroundMovement bg;
	
	private bool isPaused = false;
	private bool isGameOver = false;
	/// <summary>
	/// Holds the background speed captured on pause so unpausing can restore it.
	/// </summary>
	private float bg_speed;

	public Texture2D cursorTexture;
	
	public Text partsText;
	public Text scoreText;
	public Text multiplierText;
	public Text livesText;
	public Text upgradeText;
	public Slider partsBar;
	public Animator bombTextAnim;
	
	public Image cpImage;
	public Sprite[] cpSprite;
	public Animator cpExplodeAnim;

	private Animator upgradeAnim;

	void Awake () {
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
		soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
		
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		vnSystem = GetComponent<VisualNovelSystem>();
		blur = GetComponent<Blur>();
		bg = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<BackgroundMovement>();

		upgradeAnim = upgradeText.GetComponent<Animator>();
	}
	
	void Start () {
		Cursor.visible = false;
		
		isPaused = false;
		isGameOver = false;
		
		// Parts are shown divided by 100 with two decimals, so 250 displays as "2.50".
		partsText.text = (player.GetParts() / 100.0f).ToString("0.00");
		scoreText.text = "Score\n<size=18>" + player.GetScore().ToString("N0") + "</size>";
		multiplierText.text = "Multiplier\n<size=18>x" + player.GetMultiplier() + "</size>";
		livesText.text = "Lives\n<size=18>" + player.GetHealth() + "</size>";
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			TogglePause();
		}
		
		if(player.GetHealth() <= 0 && !isGameOver) {
			ToggleGameOver();
		}

		partsText.text = (player.GetParts() / 100.0f).ToString("0.00");
		// The cast drops the fraction before N0 adds group separators, so 12345.7 shows as 12,345.
		scoreText.text = "Score\n<size=18>" + ((int)player.GetScore()).ToString("N0") + "</size>";
		// The "#.#" format keeps at most one decimal, so 1.5 shows as 1.5 and 2 shows as 2.
		multiplierText.text = "Multiplier\n<size=18>x" + player.GetMultiplier().ToString("#.#")  + "</size>";
		livesText.text = "Lives\n<size=18>" + player.GetHealth() + "</size>";
		
		partsBar.value = player.GetParts();
	}
	
	void OnGUI() {
		// Input.mousePosition counts y from the bottom while GUI rects count from the top, hence
		// the flip. This texture stands in for the system cursor, which Start hides.
		GUI.DrawTexture(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 20, 27), cursorTexture);
	}
	
	public bool GetPaused() {
		return isPaused;
	}
	
	public bool GetGameOver() {
		return isGameOver;
	}
	
	public void TogglePause() {
		// Pause requests are ignored while dialogue is running or after game over.
		if(!vnSystem.GetInDialogue() && !isGameOver) {
			isPaused = !isPaused;
			soundMgr.PlaySound(isPaused? 0 : 1);
			
			// The current speed must be saved before SetSpeed(0) below, or unpausing would restore
			// 0.
			if(isPaused) {
				bg_speed = bg.GetSpeed();
			}
			
			bg.SetSpeed((isPaused? 0.0f : bg_speed));
			blur.enabled = isPaused;
			// This is called on both pause and unpause, so the visual-novel GUI flips back when
			// play resumes.
			vnSystem.ToggleGUI();
			pauseAnim.SetBool("isPaused", isPaused);
			
			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for(int i = 0; i < enemies.Length; i++) {
				enemies[i].GetComponent<EnemyController>().enabled = !isPaused;
				
				// Not every enemy has an Animator, so it is only toggled when present.
				if(enemies[i].GetComponent<Animator>()) {
					enemies[i].GetComponent<Animator>().enabled = !isPaused;
				}
			}
			
			GameObject[] powerups = GameObject.FindGameObjectsWithTag("PowerUp");
			for(int i = 0; i < powerups.Length; i++) {
				powerups[i].GetComponent<PowerUp>().enabled = !isPaused;
			}
			
			GameObject pod = GameObject.FindGameObjectWithTag ("PlayerPod");
			// The pod and laser may not exist at the moment of toggling, so each is null-checked.
			if(pod) {
				pod.GetComponent<PodController>().enabled = !isPaused;
			}
			
			GameObject lazer = GameObject.FindGameObjectWithTag ("PlayerLazer");
			if(lazer) {
				lazer.GetComponent<Lazer>().enabled = !isPaused;
			}
			
			bulletMgr.PauseBullets(isPaused);
			player.enabled = !isPaused;
		}
	}
	
	public void ToggleGameOver() {
		// The flag is only ever set here and never cleared. Update's !isGameOver check makes this
		// run once.
		isGameOver = true;
		soundMgr.PlaySound(isGameOver? 0 : 1);
		
		bg.SetSpeed(0.0f);
		blur.enabled = true;
		vnSystem.ToggleGUI();
		gameOverAnim.SetBool("isGameOver", isGameOver);
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for(int i = 0; i < enemies.Length; i++) {
			enemies[i].GetComponent<EnemyController>().enabled = !isGameOver;
			
			if(enemies[i].GetComponent<Animator>()) {
				enemies[i].GetComponent<Animator>().enabled = !isGameOver;
			}
		}
		
		GameObject[] powerups = GameObject.FindGameObjectsWithTag("PowerUp");
		for(int i = 0; i < powerups.Length; i++) {
			powerups[i].GetComponent<PowerUp>().enabled = !isGameOver;
		}
		
		GameObject pod = GameObject.FindGameObjectWithTag ("PlayerPod");
		if(pod) {
			pod.GetComponent<PodController>().enabled = !isGameOver;
		}
		
		GameObject lazer = GameObject.FindGameObjectWithTag ("PlayerLazer");
		if(lazer) {
			lazer.GetComponent<Lazer>().enabled = !isGameOver;
		}
		
		bulletMgr.PauseBullets(isGameOver);
		player.enabled = !isGameOver;
	}
	
	public void SetGirlImage(Sprite sprite) {
		cpImage.sprite = sprite;
	}
	
	public void ShowUpgradeText(string text) {
		upgradeText.text = text;
		upgradeAnim.SetTrigger("show");
	}
	
	public void GirlHit(int past_life, int cur_life) {
		// The sprite only changes on an actual loss that leaves 1 to 4 lives. Ship type 0 uses
		// sprites 0 to 3 and other types use 4 to 7; for example, ship type 1 with cur_life 2
		// picks index 5.
		if(past_life > cur_life && cur_life > 0 && cur_life < 5) {
			cpImage.sprite = cpSprite[player.GetShipType() == 0? cur_life-1 : 4+cur_life-1];
			cpExplodeAnim.SetTrigger("hit");
		}
	}
	
	public void UpdateCoPilotImage() {
		// This uses the same health-to-sprite mapping as GirlHit, but without the hit animation,
		// so the image can be synced at any time.
		if(player.GetHealth() > 0 && player.GetHealth() < 5) {
			cpImage.sprite = cpSprite[player.GetShipType() == 0? player.GetHealth()-1 : 4+player.GetHealth()-1];
		}
	}
}
