/*
 * Tracks one enemy's health and life. Player bullets that touch it subtract health and award
 * score. When health reaches zero, Update runs a one-time death: it spawns an effect, drops
 * power-ups, plays a death animation or hides the sprite, and destroys the object three seconds
 * later. Other scripts set its health and drop count and call its sound helpers.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
	
	public GameObject deathEffect;
	
	PowerUpManager powerUpMgr;
	SoundManager soundMgr;
	
	Animator anim;
	BoxCollider2D boxCol;
	
	PlayerController player;
	
	float currentHealth;
	float totalHealth;
	
	bool isAlive;
	int partsToDrop;
	
	void Awake(){
	
		anim = GetComponent<Animator>();
		boxCol = GetComponent<BoxCollider2D>();
		powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
		soundMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		
	}
	
	void Start(){
	
		isAlive = true;
	
	}
	
	void Update(){
	
		if(transform.position.x > 8 || transform.position.x < -8 || transform.position.y > 8 || transform.position.y < -8){
		
			// SetAlive(false) zeroes health, but isAlive is then already false, so the death block
			// below does not run for an enemy that left the area.
			SetAlive(false);
		
		}
	
		if(currentHealth <= 0 && isAlive == true){
		
			if(isAlive == true){
			
				Instantiate(deathEffect, transform.position, Quaternion.identity);
			
			}
			
			for(int i = 0; i < partsToDrop; i++){
			
				powerUpMgr.SetPowerUp(transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)), 0);
			
			}
			
			
			// Clearing isAlive and the collider keeps this block and OnTriggerEnter2D from running
			// again during the three seconds before removal.
			isAlive = false;
			boxCol.enabled = false;
			
			if(anim){
			
				anim.SetBool("isDead", true);
				
			}else{
			
				GetComponent<SpriteRenderer>().enabled = false;
				
			}
			
			Destroy(gameObject, 3);
		
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
	
		if(isAlive == true && col.CompareTag("PlayerBullet")){
		
			Bullet bullet = col.GetComponent<Bullet>();
		
			// Type 1 bullets deal 3 damage and other player bullets 1; each hit scores 100 whether
			// or not it kills.
			currentHealth = (bullet.GetBulletType() == 1) ? currentHealth - 3 : currentHealth - 1;
			bullet.Hit();
			player.AddScore(100);
		
		}
	
	}
	
	public void BossEnterSound(){
	
		soundMgr.PlaySound(4);
	
	}
	
	public void ShootSound(){
	
		soundMgr.PlaySound(3);
	
	}
	
	#region Health
	
	public float GetHealthPct(){
	
		// A percentage of totalHealth; for example, 75 of 150 gives 50.
		return ((currentHealth / totalHealth) * 100);
	
	}
	
	public void SetCurrentHealth(int amount){
	
		currentHealth = amount;
	
	}
	
	public void SetTotalHealth(int amount){
	
		totalHealth = amount;
	
	}
	
	public void AddHealth(int amount){
	
		currentHealth = currentHealth + amount;
	
	}
	#endregion
	
	#region Alive
	
	public void SetAlive(bool _alive){
	
		isAlive = _alive;
	
		if(!isAlive){
		
			SetCurrentHealth(0);
		
		}
	
	}
	
	public bool GetAlive(){
	
		return isAlive;
		
	}
	
	#endregion
	
	#region Parts To Drop
	
	public void SetPartsToDrop(int amount){
	
		partsToDrop = amount;
	
	}
	
	public int GetPartsToDrop(){
	
		return partsToDrop;
		
	}
	
	#endregion
	
}
