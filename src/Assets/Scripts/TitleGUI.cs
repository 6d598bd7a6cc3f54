/*
 * Drives the title menu. It starts the music, syncs the volume slider with AudioListener, and
 * shows or hides the score and settings panels through animator bools, with Escape closing
 * whichever is open. Each panel toggle restarts HideMainMenu, which collapses the scene transform
 * when a panel opens and expands it when the panel closes. OnGUI draws its own cursor texture
 * because Start hides the system cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TitleGUI : MonoBehaviour {
	public Sprite[] leftPlayerSprite;
	public Sprite[] rightPlayerSprite;
	public Image leftPlayer;
	public Image rightPlayer;
	
	public Transform sceneTransform;
	
	public Animator scoreAnim;
	public Animator settingsAnim;
	
	public Slider volumeSlider;
	
	private bool showScore = false;
	private bool showSettings = false;
	private bool hideMenu = false;
	
	private SoundManager soundMgr;

	public Texture2D cursorTexture;

	void Awake() {
		soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
	}
	
	void Start () {
		soundMgr.PlayMusic(0);
		
		showScore = false;
		showSettings = false;
		
		hideMenu = false;
		
		Cursor.visible = false;
		
		volumeSlider.value = AudioListener.volume;
	}

	void Update () {
		if(showScore && Input.GetKey(KeyCode.Escape)) {
			ToggleScorePanel();
		}
		
		if(showSettings && Input.GetKey(KeyCode.Escape)) {
			ToggleSettingsPanel();
		}
	}

	void OnGUI() {
		GUI.DrawTexture(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 20, 27), cursorTexture);
	}

	public void SwitchCharacterSprite() {
		// Integer Random.Range excludes the upper bound, so any element of each sprite array can
		// be picked.
		leftPlayer.sprite = leftPlayerSprite[Random.Range(0, leftPlayerSprite.Length)];
		rightPlayer.sprite = rightPlayerSprite[Random.Range(0, rightPlayerSprite.Length)];
	}
	
	public void ToggleScorePanel() {
		showScore = !showScore;
		soundMgr.PlaySound(showScore? 0 : 1);
		
		scoreAnim.SetBool("isShowing", showScore);
		
		hideMenu = showScore;
		
		// The running animation is stopped by name before restarting, so two scaling loops never
		// fight over the transform.
		StopCoroutine("HideMainMenu");
		StartCoroutine("HideMainMenu");
	}
	
	public void ToggleSettingsPanel() {
		showSettings = !showSettings;
		soundMgr.PlaySound(showSettings? 0 : 1);
		
		settingsAnim.SetBool("isShowing", showSettings);
		
		hideMenu = showSettings;
		
		StopCoroutine("HideMainMenu");
		StartCoroutine("HideMainMenu");
	}
	
	public void SetVolumeLevel() {
		AudioListener.volume = volumeSlider.value;
	}

	IEnumerator HideMainMenu() {
		if(hideMenu) {
			// Height shrinks at 3 per second, so a scale of 1 takes about a third of a second. The
			// final (0, 1) leaves width at 0, which is the value the opening branch grows from.
			while(sceneTransform.localScale.y >= 0.0f) {
				sceneTransform.localScale -= new Vector3(0.0f, 3.0f * Time.deltaTime);
				yield return null;
			}
			
			sceneTransform.localScale = new Vector3(0.0f, 1.0f);
		}
		else {
			while(sceneTransform.localScale.x <= 1.0f) {
				sceneTransform.localScale += new Vector3(3.0f * Time.deltaTime, 0.0f);
				yield return null;
			}
			
			// Snaps the scale to exactly (1, 1), because the loop stops just past 1.
			sceneTransform.localScale = new Vector3(1.0f, 1.0f);
		}
	}
}
