/*
 * Scripts a three-phase boss on top of an EnemyController. Update glides the boss toward a target
 * point. Whenever shootTimer runs out, it fires the current phase's pattern through BulletManager
 * and spawns escorts. Each phase counts volleys in loopCount and, after a fixed number, drops ten
 * power-ups and moves on, with phase 2 wrapping back to 0. In phases 1 and 2 it also reflects type
 * 10 bullets that pass x = ±3.5.
 */
using UnityEngine;

public class L1Boss : MonoBehaviour {
	
	Transform myTransform;
	Transform targetTransform;
	
	BulletManager bulletMgr;
	EnemyManager enemyMgr;
	PowerUpManager powerUpMgr;
	
	EnemyController controller;
	
	float shootTimer;
	
	int loopCount;
	int phase;
	
	Vector2 movePos;
	
	void Awake(){
	
		myTransform = transform;
		
		targetTransform =  GameObject.FindGameObjectWithTag("Player").transform;
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		bulletMgr = gameController.GetComponent<BulletManager>();
		enemyMgr = gameController.GetComponent<EnemyManager>();
		powerUpMgr = gameController.GetComponent<PowerUpManager>();
		
		controller = GetComponent<EnemyController>();
		
	}
	
	// Use this for initialization
	void Start () {
		shootTimer = 10;
		loopCount = 0;
		phase = 0;
		
		
		controller.SetTotalHealth(150);
		controller.SetCurrentHealth(150);
		controller.SetPartsToDrop(50);
		
		myTransform.localEulerAngles = new Vector3(0, 0, -90);
		
		movePos = new Vector2(0, 3);
		
		controller.BossEnterSound();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(controller.GetAlive() && controller.enabled == true){
			
			float distToMove = Vector2.Distance(myTransform.position, movePos);
			myTransform.position = Vector2.Lerp(myTransform.position, movePos, 0.25f * Time.deltaTime);
			
			// Distance is measured before this frame's Lerp. New random targets are only picked
			// once health is below 100%, so an untouched boss stays at (0, 3).
			if(distToMove <= 0.1f && controller.GetHealthPct() < 100){
				
				movePos = new Vector2(Random.Range(-2.0f, 2.0f), Random.Range(3.0f, 4.0f));
				
			}
			
			shootTimer -= Time.deltaTime;
			
			if(shootTimer <= 0){
			
				controller.ShootSound();
				
				switch(phase){
				
					case 0: //Homing missles on side + Shotgun
					
						for(int i = 0; i < 3; i++){
						
							// Three orbs leave a muzzle 0.98 below the centre. Subtracting -45, 0
							// and 45 from the aim angle gives a spread of +45, 0 and -45 degrees
							// around the line to the player.
							bulletMgr.SetBullet(myTransform.position + new Vector3(0, -0.98f, 0), (bulletMgr.RotateToPoint(targetTransform.position, myTransform.position + new Vector3(0, -0.98f, 0))-(-45.0f + (i * 45.0f))), 4, 1.0f, 3);
						
						}
						
						if(loopCount < 6){
							// Volleys 0 to 5 each send one type 1 enemy from y = 7, alternating x
							// = -3 and 3.
							enemyMgr.SetEnemy(new Vector2((loopCount%2 == 0) ? -3 : 3, 7), 1);
						}
						
						// True at loopCount 0 and 8, so two pairs of type 2 enemies per phase.
						if(loopCount%8 == 0){
							
							for(int i = 0; i < 2; i++){
								enemyMgr.SetEnemy(myTransform.position, 2);
							}
						}
					
						shootTimer = 1.0f;
						loopCount++;
						
						
						if(loopCount >= 15){
							
							for(int i = 0; i < 10; i++){
							
								powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
								
							}
						
							loopCount = 0;
							phase = 1;
							
						}
						
						break;
						
					case 1: //Rainy missles + Spinning bullets
						
						for(int i = 0; i < 2; i++){
							bulletMgr.SetBullet(new Vector3(-3.5f + (i * 7), 5.5f), 180, 6, 1.0f, 6); //Missile
							// The angle grows 4.5 degrees per volley with opposite signs, so the
							// two bullets trace mirrored spirals.
							bulletMgr.SetBullet(myTransform.position, (loopCount * 4.5f) * ((i == 0) ? 1 : -1), 3, 1.0f, 10);
						}
						
						shootTimer = 0.05f;
						loopCount++;
						
						// loopCount runs 0 to 30 before this trips, so 31 volleys 0.05 s apart,
						// about 1.5 seconds.
						if(loopCount > 30){
							
							for(int i = 0; i < 10; i++){
							
								powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
								
							}
							
							loopCount = 0;
							phase = 2;
							
						}
						
						break;
						
					case 2: //Rainy missles + Circle bullets
						
						for(int i = 0; i < 3; i++){
						
							if(i < 2){
								bulletMgr.SetBullet(new Vector3(-3.5f + (i * 7), 5.5f), 180, 6, 1.0f, 6); //Missile
							}
							
							// Three points 120 degrees apart sit on an ellipse 1.5 by 0.75 around
							// the boss, advancing 15 degrees per volley. Each bullet flies along
							// its own angle, and speed rises with the volley, so volley 10 fires
							// at 3.
							bulletMgr.SetBullet(new Vector3((1.5f*Mathf.Cos(((loopCount * 15.0f) + (i * 120.0f))*Mathf.Deg2Rad) + myTransform.position.x), (0.75f*Mathf.Sin(((loopCount * 15.0f) + (i * 120.0f))*Mathf.Deg2Rad) + myTransform.position.y)), (loopCount * 15.0f) + (i * 120.0f), (2.0f + (loopCount * 0.1f)), 1, 4);
							
						}
						
						shootTimer = 0.05f;
						loopCount++;
						
						if(loopCount > 30){
							
							for(int i = 0; i < 10; i++){
							
								powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
								
							}
							
							// Restores the one-second rhythm that phase 0 expects, instead of 0.05
							// s.
							shootTimer = 1;
							loopCount = 0;
							phase = 0;
							
						}
						
						break;
						
				}
				
			}
			
			#region Spin Bullet 10 Bounce
			if(phase > 0){
				// Scans indices 0 to 1999, so BulletManager must hold at least 2000 bullets.
				for(int i = 0; i < 2000; i++){
				
					Bullet bullet = bulletMgr.GetBullet(i);
					
					if(bullet.gameObject.activeSelf && bullet.GetBulletType() == 10 && (bullet.transform.position.x < -3.5f || bullet.transform.position.x > 3.5f)){
					
						// Negating z mirrors the heading about the vertical, sending a bullet at a
						// side line back inward.
						bullet.transform.localEulerAngles = new Vector3(0, 0, bullet.transform.localEulerAngles.z * -1);
					
					}
				
				}
			}
			#endregion
		
		}
	
	}
	
}
