/*
 * Runs a level boss through an entry glide and then six attack phases, all driven from Update and
 * only while the EnemyController reports the boss alive and enabled. Each attack phase eases
 * toward movePos and fires a volley through the shared BulletManager whenever shootTimer runs out.
 * Phases 0 to 4 move on when the health percentage drops to 83.3, 66.7, 50, 33.3 or 16.7. At each
 * change it clears bullets, resets the counter and timer, and scatters power-ups. loopCount counts
 * volleys within a phase and drives both the bullet angles and the pattern changes.
 */
using UnityEngine;

public class L4Boss : MonoBehaviour {

	private BulletManager bulletMgr;
	private EnemyController controller;
	private PowerUpManager powerUpMgr;

	private Transform myTransform;
	private Transform playerTransform;

	private Vector2 movePos;

	private Vector2 spawnPos;

	private int phase;
	/// <summary>
	/// Volley counter for the current phase. Phases 0, 2 and 4 add 15 or 33 per volley and use it
	/// directly as an angle in degrees, while phases 1, 3 and 5 add 1 and test it with modulo.
	/// </summary>
	private int loopCount;

	/// <summary>
	/// Seconds until the next volley. It is reset to a fixed interval rather than added to, so at
	/// most one volley fires per frame.
	/// </summary>
	private float shootTimer;

	/// <summary>
	/// Needs an object tagged GameController carrying BulletManager and PowerUpManager, an object
	/// tagged Player, and an EnemyController on this object.
	/// </summary>
	private void Awake() {
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();

		powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();

		controller = GetComponent<EnemyController>();
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void Start() {
		controller.SetCurrentHealth(2500);
		controller.SetTotalHealth(2500);
		controller.SetPartsToDrop(100);

		movePos = new Vector2(0.0f, 3.5f);
		phase = -1;
		loopCount = 0;
		shootTimer = 2.0f;

		controller.BossEnterSound();
	}

	private void Update() {
		if (controller.GetAlive() && controller.enabled) {
			switch (phase) {
				case -1 :
					// A lerp fraction of 0.5 * deltaTime closes a share of the remaining gap each
					// frame, so the boss never lands exactly on the target; hence the 0.33
					// distance test.
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, 0.5f * Time.deltaTime);

					float moveDist = Vector2.Distance(myTransform.position, movePos);

					if (moveDist <= 0.33f) {
						bulletMgr.ClearScreen();	

						phase++;
						loopCount = 0;
						shootTimer = 0.5f;
					}

					break;
				case 0 :
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, Time.deltaTime);

					shootTimer -= Time.deltaTime;

					if (shootTimer <= 0.0f) {
						controller.ShootSound();

						for (int i = 0; i < 4; i++) {
							// Four bullets 90 degrees apart start on a unit circle around the boss
							// and head along that same angle. loopCount adds 15 per volley, so the
							// cross turns 15 degrees every 0.05 s.
							spawnPos = new Vector2(1.0f * Mathf.Cos(Mathf.Deg2Rad * (loopCount + i * 90.0f)) + myTransform.position.x, 1.0f * Mathf.Sin(Mathf.Deg2Rad * (loopCount + i * 90.0f)) + myTransform.position.y);

							bulletMgr.SetBullet(spawnPos, loopCount + (i * 90.0f), 2.5f, 1.0f, 4);
						}

						// Counting from 0 in steps of 15, the counter first reaches 600 on the
						// 41st volley. The burst is 12 directions 30 degrees apart at speeds 5, 7
						// and 9, after which the boss picks a new spot.
						if (loopCount >= 600) {
							for (int i = 0; i < 12; i++) {
								for (int j = 0; j < 3; j++) {
									bulletMgr.SetBullet(myTransform.position, i * 30.0f, 5.0f + (j * 2.0f), 1.0f, 9);
								}
							}

							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3.0f, 4.0f));
							loopCount = 0;
						}

						loopCount += 15;

						shootTimer = 0.05f;
					}

					// Thresholds are checked every frame, not only on volleys.
					if (controller.GetHealthPct() <= 83.3f) {
						bulletMgr.ClearScreen();

						phase++;
						loopCount = 0;
						shootTimer = 0.5f;

						// Each of the 25 power-ups lands at a random offset within a 4 by 4 square
						// centred on the boss.
						for (int i = 0; i < 25; i++) {
							powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
						}
					}

					break;
				case 1 :
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, Time.deltaTime);

					shootTimer -= Time.deltaTime;

					if (shootTimer <= 0.0f) {
						controller.ShootSound();

						for (int i = 0; i < 2; i++) {
							// With i = 0 and 1 the angles come to 225 and 135 degrees.
							bulletMgr.SetBullet(myTransform.position, 180.0f - (-45.0f + (i * 90.0f)), 5.0f, 1.0f, 7);	

							// Both rain checks sit inside the i loop, so each matching volley
							// drops two bullets. The counter never resets in this phase, so after
							// 250 volleys the wider rain of whole angles 147 to 212 runs until the
							// phase ends.
							if (loopCount > 20 && loopCount % 5 == 0 && loopCount < 250) {
								bulletMgr.SetBullet(new Vector2(Random.Range(-5.0f, 5.0f), 6.0f), 180.0f, Random.Range(1.0f, 2.0f), 1.0f, 5);	
							}

							if (loopCount > 250 && loopCount % 4 == 0) {	
								bulletMgr.SetBullet(new Vector2(Random.Range(-5.0f, 5.0f), 6.0f), Random.Range(147, 213), Random.Range(1.0f, 3.0f), 1.0f, 5);	
							}
						}

						if (loopCount % 15 == 0) {
							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3.0f, 4.0f));
						}

						loopCount++;

						shootTimer = 0.05f;
					}

					if (controller.GetHealthPct() <= 66.7f) {
						bulletMgr.ClearScreen();

						phase++;
						loopCount = 0;
						shootTimer = 0.5f;

						for (int i = 0; i < 25; i++) {
							powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
						}
					}

					break;
				case 2 :
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, Time.deltaTime);

					shootTimer -= Time.deltaTime;

					if (shootTimer <= 0.0f) {
						controller.ShootSound();

						for (int i = 0; i < 4; i++) {
							spawnPos = new Vector2(1.0f * Mathf.Cos(Mathf.Deg2Rad * (loopCount + i * 90.0f)) + myTransform.position.x, 1.0f * Mathf.Sin(Mathf.Deg2Rad * (loopCount + i * 90.0f)) + myTransform.position.y);

							bulletMgr.SetBullet(spawnPos, loopCount + (i * 90.0f), 2.5f, 1.0f, 4);
						}

						// Works like phase 0 but steps 33 degrees. After a reset the counter runs
						// 33, 66, … and bursts at 627, which is every 19 volleys, with four ring
						// speeds from 5 to 8.
						if (loopCount >= 600) {
							for (int i = 0; i < 12; i++) {
								for (int j = 0; j < 4; j++) {
									bulletMgr.SetBullet(myTransform.position, i * 30.0f, 5.0f + (j * 1.0f), 1.0f, 9);
								}
							}

							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3.0f, 4.0f));
							loopCount = 0;
						}

						loopCount += 33;

						shootTimer = 0.05f;
					}

					if (controller.GetHealthPct() <= 50.0f) {
						bulletMgr.ClearScreen();

						phase++;
						loopCount = 0;
						shootTimer = 0.5f;

						for (int i = 0; i < 25; i++) {
							powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
						}
					}

					break;
				case 3 :
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, Time.deltaTime);

					shootTimer -= Time.deltaTime;

					if (shootTimer <= 0.0f) {
						controller.ShootSound();

						for (int i = 0; i < 2; i++) {
							bulletMgr.SetBullet(new Vector2(-3.0f + (i * 6.0f), 6.0f), 180.0f, 6.0f, 1.0f, 7);	
						}

						if (loopCount % 20 == 0) {
							for (int i = 0; i < 10; i++) {
								// Every 20 volleys a fan of ten bullets spans 105 to 240 degrees,
								// and below 40 percent health each angle is jittered by up to 20
								// degrees.
								bulletMgr.SetBullet(myTransform.position, 105.0f + (i * 15.0f) + ((controller.GetHealthPct() < 40.0f) ? Random.Range(-20.0f, 20.0f) : 0.0f), 1.5f, 1.0f, 3);	
							}
						}

						if (loopCount > 100) {
							// Keeps x within ±2.9, inside the x = ±3 lines used below.
							movePos = new Vector2(Random.Range(-2.9f, 2.9f), Random.Range(3.0f, 4.0f));
							loopCount = 0;
						}

						loopCount++;

						shootTimer = 0.05f;
					}

					for (int i = 0; i < 2000; i++) {
						Bullet currBullet = bulletMgr.GetBullet(i);

						if (currBullet.gameObject.activeSelf && currBullet.GetBulletType() == 3) {
							// localEulerAngles reads back in the range 0 to 360, so negating z
							// turns 120 into 240. The heading test means a bullet is mirrored only
							// once per crossing, because after the flip it no longer matches.
							if ((currBullet.transform.position.x < -3.0f && currBullet.transform.localEulerAngles.z < 180.0f) || (currBullet.transform.position.x > 3.0f && currBullet.transform.localEulerAngles.z > 180.0f)) {
								currBullet.transform.localEulerAngles = new Vector3(0.0f, 0.0f, currBullet.transform.localEulerAngles.z * -1.0f);
							}
						}
					}

					if (controller.GetHealthPct() <= 33.3f) {
						bulletMgr.ClearScreen();

						phase++;
						loopCount = 0;
						shootTimer = 0.5f;

						for (int i = 0; i < 25; i++) {
							powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
						}
					}

					break;
				case 4 :
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, Time.deltaTime);

					shootTimer -= Time.deltaTime;

					if (shootTimer <= 0.0f) {
						controller.ShootSound();

						for (int i = 0; i < 2; i++) {
							// The spawn point circles at radius 0.5 five times faster (loopCount *
							// 5) than the heading (loopCount).
							spawnPos = new Vector2(0.5f * Mathf.Cos(Mathf.Deg2Rad * (loopCount * 5 + i * 180.0f)) + myTransform.position.x, 0.5f * Mathf.Sin(Mathf.Deg2Rad * (loopCount * 5 + i * 180.0f)) + myTransform.position.y);

							bulletMgr.SetBullet(spawnPos, loopCount + (i * 180.0f), 1.5f, 1.0f, 4);
						}

						for (int i = 0; i < 4; i++) {
							for (int j = 0; j < 2; j++) {
								// Fixed emitters at (-4, 4) and (4, 4) each fire a rotating cross
								// of four bullets from radius 0.25.
								spawnPos = new Vector2(0.25f * Mathf.Cos(Mathf.Deg2Rad * (loopCount + i * 90.0f)) + (-4.0f + (j * 8.0f)), 0.25f * Mathf.Sin(Mathf.Deg2Rad * (loopCount + i * 90.0f)) + 4.0f);

								bulletMgr.SetBullet(spawnPos, loopCount + (i * 90.0f), 2.0f, 1.0f, 8);
							}
						}

						if (loopCount >= 600) {
							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3.0f, 4.0f));
							loopCount = 0;
						}

						loopCount += 15;

						shootTimer = 0.1f;
					}

					// Phase 5 has no health check, so it lasts until the boss is no longer alive.
					if (controller.GetHealthPct() <= 16.7f) {
						bulletMgr.ClearScreen();

						phase++;
						loopCount = 0;
						shootTimer = 0.5f;

						for (int i = 0; i < 25; i++) {
							powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f)), 0);
						}
					}

					break;
				case 5 :
					myTransform.position = Vector2.Lerp(myTransform.position, movePos, Time.deltaTime);

					shootTimer -= Time.deltaTime;

					if (shootTimer <= 0.0f) {
						controller.ShootSound();

						for (int i = 0; i < 2; i++) {
							for (int j = 0; j < 2; j++) {
								// i picks the emitter at y -6 or y 6, and j picks its angle pair:
								// -45 and 45 from the bottom, 135 and 225 from the top.
								bulletMgr.SetBullet(new Vector2(0.0f, -6.0f + (i * 12.0f)), -45.0f + (j * 90.0f) + ((i == 1) ? 180 : 0), 5.0f, 1.0f, 6);	
							}
						}

						if (loopCount % 4 == 0) {
							for (int i = 0; i < 5; i++) {
								bulletMgr.SetBullet(myTransform.position, Random.Range(0, 360), Random.Range(1.5f, 3.0f), 1.0f, 3);
							}

							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3.0f, 4.0f));
						}

						// The counter runs from 1 to 251 and then wraps to 0 and steps to 1. The
						// stream from (-5, 0) and the conversion below act only above 150.
						if (loopCount > 150) {
							bulletMgr.SetBullet(new Vector2(-5.0f, 0.0f), -90.0f, 7.0f, 1.0f, 7);
						}

						if (loopCount > 250) {
							loopCount = 0;
						}

						loopCount++;

						shootTimer = 0.05f;
					}

					for (int i = 0; i < 2000; i++) {
						Bullet currBullet = bulletMgr.GetBullet(i);

						if (currBullet.gameObject.activeSelf && currBullet.GetBulletType() == 3 && loopCount > 150) {
							if (currBullet.transform.position.y > -0.1f && currBullet.transform.position.y < 0.1f) {
								// A type-3 bullet inside |y| < 0.1 is replaced by a type-10 bullet
								// at the same spot and speed, aimed at the player, and the
								// original is deactivated.
								bulletMgr.SetBullet(currBullet.transform.position, bulletMgr.RotateToPoint(playerTransform.position, currBullet.transform.position), currBullet.GetSpeed(), 1.0f, 10);

								currBullet.gameObject.SetActive(false);
							}
						}
					}

					break;
			}
		}
	}
}
