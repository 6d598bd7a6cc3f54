/*
 * Moves, arms and scores the player ship, which survives scene loads. Awake removes any earlier
 * player and pod, then ReloadCharacter links the GameController's BulletManager and SoundManager
 * and the scene's GameGUI. Out of control the ship glides toward movePos, and in control it
 * follows the input axes inside fixed bounds. Enemy bullet hits cost a life, reset the multiplier
 * and clear enemy bullets, while power-ups raise parts and the multiplier.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	public Sprite[] shipSprite;
	public GameObject podObject;
	public GameObject lazerObject;
	public Transform thruster;
	
	Transform myTransform;
	SpriteRenderer rend;
	
	BulletManager bulletMgr;
	SoundManager soundMgr;
	GameGUI gui;
	
	bool inControl;
	bool canShoot;
	
	float moveSpeed;
	float shootTimer;
	Vector2 movePos;
	
	int shipType;
	int weaponType;
	int health = 3;
	int parts;
	float score;
	float multiplier = 1;
	string myName = "Pilot";
	
	void Awake(){
	
		//A new game replaces the earlier player and its pod
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		
		for(int i = 0; i < players.Length; i++){
		
			if(players[i] != gameObject){
			
				// DestroyImmediate removes the old player at once, so a
				// FindGameObjectWithTag("Player") later in the same frame cannot return it.
				DestroyImmediate(players[i]);
			
			}
		
		}
		
		GameObject pod = GameObject.FindGameObjectWithTag("PlayerPod");
		
		if(pod){
		
			DestroyImmediate(pod);
		
		}
		
		DontDestroyOnLoad(gameObject);
		
		myTransform = transform;
		rend = GetComponent<SpriteRenderer>();
		movePos = myTransform.position;
		
		ReloadCharacter();
	
	}
	
	void Update(){
	
		if(inControl){
		
			Vector3 pos = myTransform.position + new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * moveSpeed * Time.deltaTime;
			// The new position is clamped to x within ±4.5 and y within ±5.5; at speed 4 with a
			// full axis for 0.5 s, the ship moves 2 units.
			myTransform.position = new Vector3(Mathf.Clamp(pos.x, -4.5f, 4.5f), Mathf.Clamp(pos.y, -5.5f, 5.5f));
		
		}else{
		
			// MoveTowards stops exactly at movePos and never overshoots it.
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, moveSpeed * Time.deltaTime);
		
		}
		
		bool isFiring = inControl && canShoot && Input.GetButton("Shoot");
		
		// The lazer is shown only while firing with weapon type 1, and weapon 0 fires bullets
		// only.
		lazerObject.SetActive(isFiring && weaponType == 1);
		
		shootTimer -= Time.deltaTime;
		
		if(isFiring && shootTimer <= 0){
		
			Shoot();
			// Volleys come at most every 0.1 s, and the timer keeps falling while idle, so the
			// first shot after a pause is immediate.
			shootTimer = 0.1f;
		
		}
	
	}
	
	//One bullet, and one more for every 100 parts, plus the pod's
	void Shoot(){
	
		// Parts 0 to 99 give 1 bullet, 250 gives 3, and the 400 cap gives 5.
		int count = 1 + parts / 100;
		
		for(int i = 0; i < count; i++){
		
			// Bullets are spread 0.2 apart around the centre, so a count of 3 gives x offsets
			// -0.2, 0 and 0.2; weaponType 0 or 1 keeps them in the player's type range.
			bulletMgr.SetBullet(myTransform.position + new Vector3((i - (count - 1) * 0.5f) * 0.2f, 0.5f), 0, 10, 1.0f, weaponType);
		
		}
		
		GameObject pod = GameObject.FindGameObjectWithTag("PlayerPod");
		
		if(pod){
		
			// Pod shots use type 2, which is still a player type.
			bulletMgr.SetBullet(pod.transform.position, 0, 10, 1.0f, 2);
		
		}
		
		soundMgr.PlaySound(2);
	
	}
	
	void OnTriggerEnter2D(Collider2D col){
	
		if(col.CompareTag("EnemyBullet")){
		
			int pastHealth = health;
			health--;
			gui.GirlHit(pastHealth, health);
			multiplier = 1;
			
			col.GetComponent<Bullet>().Hit();
			bulletMgr.ClearScreen();
		
		}
		
		if(col.CompareTag("PowerUp")){
		
			Destroy(col.gameObject);
			// Every power-up adds 0.01 even at the parts cap: 50 of them make 1.5, so
			// AddScore(100) then adds 150.
			multiplier += 0.01f;
			
			// Parts stop at 400, and the upgrade text shows at 100, 200, 300 and 400, each time a
			// new bullet joins the volley.
			if(parts < 400){
			
				parts++;
				
				if(parts % 100 == 0){
				
					gui.ShowUpgradeText("Weapon Upgrade!");
				
				}
			
			}
		
		}
	
	}
	
	//Link to the new scene's managers and GUI
	public void ReloadCharacter(){
	
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		bulletMgr = gameController.GetComponent<BulletManager>();
		soundMgr = gameController.GetComponent<SoundManager>();
		gui = FindObjectOfType<GameGUI>();
		
		// Each reload restores move speed 4 and thruster scale 1.
		moveSpeed = 4.0f;
		SetThrusterPower(1.0f);
	
	}
	
	//Swaps sprite, arms, shield strength, and weapon type
	public void SwitchSprite(int index){
	
		rend.sprite = shipSprite[index];
		
		if(index == 0){
		
			// The pod also survives loads, and a new player's Awake removes it.
			DontDestroyOnLoad(Instantiate(podObject, myTransform.position, Quaternion.identity));
		
		}
		
		// Index 0 gives 4 lives and any other index 3, and weaponType takes the index, so index 1
		// brings the lazer.
		health = (index == 0) ? 4 : 3;
		weaponType = index;
	
	}
	
	#region Control
	public void ToggleControl(){
	
		inControl = !inControl;
	
	}
	
	public void SetCanShoot(bool _canShoot){
	
		canShoot = _canShoot;
	
	}
	
	public void SetMoveSpeed(float amount){
	
		moveSpeed = amount;
	
	}
	
	public void SetMovePos(Vector2 pos){
	
		movePos = pos;
	
	}
	#endregion
	
	#region Thruster
	public void ToggleThurster(){
	
		thruster.gameObject.SetActive(!thruster.gameObject.activeSelf);
	
	}
	
	public void SetThrusterPower(float power){
	
		thruster.localScale = new Vector3(1, power, 1);
	
	}
	#endregion
	
	#region Ship Type
	public void SetShipType(int index){
	
		shipType = index;
	
	}
	
	public int GetShipType(){
	
		return shipType;
	
	}
	#endregion
	
	#region Name
	public void SetMyName(string _name){
	
		myName = _name;
	
	}
	
	public string GetMyName(){
	
		return myName;
	
	}
	#endregion
	
	#region Score
	public void AddScore(float amount){
	
		// The multiplier in force when the points are added scales them.
		score += amount * multiplier;
	
	}
	
	public float GetScore(){
	
		return score;
	
	}
	
	public void SaveScore(){
	
		// Saved as name and truncated score, e.g. "Pilot:1234".
		PlayerPrefs.SetString("temp_hs", myName + ":" + (int)score);
	
	}
	#endregion
	
	public int GetParts(){
	
		return parts;
	
	}
	
	public float GetMultiplier(){
	
		return multiplier;
	
	}
	
	public int GetHealth(){
	
		return health;
	
	}
	
}
