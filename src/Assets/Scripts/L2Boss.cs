/*
 * Runs a boss fight as a state machine on phase. In phase 0 the boss descends to (0, 3) while a
 * coroutine grows its first child, the barrier. Phase 1 lasts one frame: it removes the barrier
 * and spawns 20 ring ships. Phase 2 spins the ring until the boss falls below half health or fewer
 * than 5 ring ships survive. Phases 3 to 5 wander and fire bullet patterns, moving on at 66% and
 * 33% health; each move clears the bullets and drops 25 power-ups.
 */
using UnityEngine;
using System.Collections;

public class L2Boss : MonoBehaviour {

	private BulletManager bulletMgr;
	private EnemyManager enemyMgr;
	private PowerUpManager powerUpMgr;
	private EnemyController controller;
	private Transform myTransform;
	private Transform playerTransform;
	private Transform barrierTransform;

	private int phase;

	private Vector2 movePos;
	private float shootTimer;
	private float radiusPosition;
	private int loopCount;
	private int barrierShipsAlive;
	private EnemyController[] barrierShips;

	public GameObject energyBusrtObject;
	public GameObject explosionObject;

	// Use this for initialization
	void Awake () {
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent <BulletManager>();
		enemyMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<EnemyManager> ();
		powerUpMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<PowerUpManager> ();
		controller = this.GetComponent <EnemyController>();
		myTransform = this.transform;
		playerTransform = GameObject.FindGameObjectWithTag ("Player").transform;
		// GrowBarrier scales this same child, and phase 1 destroys it by index 0.
		barrierTransform = myTransform.GetChild (0);
	}

	void Start () {
		phase = 0;
		movePos = new Vector2 (0f, 3f);
		controller.SetCurrentHealth (750);
		controller.SetTotalHealth (750);
		controller.SetPartsToDrop (75);
		myTransform.localEulerAngles = new Vector3 (0f, 0f, 180f);
		StartCoroutine (GrowBarrier ());
		loopCount = 0;
		radiusPosition = 0f;
		barrierShips = new EnemyController[20];
		// Starting at 20 lets the first phase 2 frame pass the at-least-5 check before any recount
		// has happened.
		barrierShipsAlive = 20;
		controller.BossEnterSound ();
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			switch (phase) {
				case 0:
					// The distance is measured before the move, so the switch to phase 1 happens
					// one frame after the boss comes within 0.1.
					float dist = Vector2.Distance (myTransform.position, movePos);
					myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 0.5f * Time.deltaTime);
					if (dist < 0.1f) {
						phase = 1;
					}
					break;
				
				case 1:
					StartCoroutine (Explode());
					Destroy (myTransform.GetChild (0).gameObject);
					// Spawn energy busters
					for (int i = 0; i < 20; i++) {
						Instantiate (energyBusrtObject, myTransform.position, Quaternion.identity);
						barrierShips[i] = enemyMgr.SetEnemy (myTransform.position, 4);
						// The ships sit on an ellipse 4.5 wide and 2.5 tall around the boss, 18
						// degrees apart. For example, i = 5 gives 90 degrees, so that ship is
						// placed 2.5 units straight above.
						Vector2 newMovePos = new Vector2 (4.5f * Mathf.Cos (Mathf.Deg2Rad * i * 18f) + myTransform.position.x, 2.5f * Mathf.Sin (Mathf.Deg2Rad * i * 18f) + myTransform.position.y); 
						barrierShips[i].GetComponent<L2BarrierShip>().SetMovePos (newMovePos);
					}
					phase = 2;
					loopCount = 0;
					break;

				case 2:
					if (controller.GetHealthPct () >= 50f && barrierShipsAlive >= 5) {
						// Circle around in a loop
						int aliveCount = 0;
						for (int i = 0; i < 20; i++) {
							// Destroyed Unity objects compare equal to null, so dead or removed
							// ships are skipped and left out of the recount.
							if (barrierShips[i] != null && barrierShips[i].GetAlive ()) {
								Vector2 newMovePos = new Vector2 (4.5f * Mathf.Cos (radiusPosition + Mathf.Deg2Rad * i * 18f) + myTransform.position.x, 2.5f * Mathf.Sin (radiusPosition + Mathf.Deg2Rad * i * 18f) + myTransform.position.y);
								barrierShips[i].GetComponent<L2BarrierShip>().SetMovePos (newMovePos);
								aliveCount++;
							}
						}
						barrierShipsAlive = aliveCount;
						// radiusPosition is in radians and is added to each ship's base angle. At
						// 0.45 per second, the ring turns once in about 14 seconds (2π / 0.45).
						radiusPosition += 0.45f * Time.deltaTime;
					} else {
						// Stop circling, die phase begins
						StartCoroutine (Explode());
						// This removes every object tagged Enemy whose name differs from the
						// boss's own name. Objects sharing that name are kept.
						GameObject[] enemyObj = GameObject.FindGameObjectsWithTag ("Enemy");
						for (int i = 0; i < enemyObj.Length; i++) {
							if (enemyObj[i].name != this.gameObject.name) {
								Destroy (enemyObj[i]);
							}
						}
						for (int i = 0; i < 25; i++) {
							powerUpMgr.SetPowerUp (myTransform.position+new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
						}
						// A 2 second delay runs before phase 3 fires. movePos is still (0, 3), so
						// the first wander target is picked once the boss is within 0.1 of it.
						shootTimer = 2f;
						phase = 3;
					}
					break;
				
				case 3:
					dist = Vector2.Distance (myTransform.position, movePos);
					myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 0.5f * Time.deltaTime);
					if (dist < 0.1f) {
						movePos = new Vector2 (Random.Range (-3f, 3f), Random.Range (2.5f, 3.5f));
					}
					shootTimer -= Time.deltaTime;
					if (shootTimer <= 0f) {
						controller.ShootSound ();
						// In a 31-volley cycle, volleys 0 to 15 come every 0.05 seconds (0.8 s in
						// all). Each volley fires 4 bullets from each of two side points, 90
						// apart, with the base turning 20 per volley. Volleys 16 to 30 come every
						// 0.1 seconds (1.5 s in all) and each fires 2 bullets aimed at the player,
						// with the last argument 6 or 7.
						if (loopCount <= 15) {
							for (int i = 0; i < 4; i++) {
								for (int j = 0; j < 2; j++) {
									bulletMgr.SetBullet (myTransform.position + new Vector3 (j == 0 ? -1.78f : 1.78f, 0.8f), loopCount * 20 + i * 90f, 1.5f, 1f, 3);
								}
							}
							shootTimer = 0.05f;
						} else {
							for (int i = 0; i < 2; i++) {
								bulletMgr.SetBullet (myTransform.position + new Vector3 (i == 0 ? -0.98f : 0.98f, 1.05f), bulletMgr.RotateToPoint (playerTransform.position, (myTransform.position + new Vector3 (i == 0 ? -0.98f : 0.98f, 1.05f))), 5f, 1f, 6 + i);
							}
							shootTimer = 0.1f;
						}
						loopCount++;
						if (loopCount > 30) {
							loopCount = 0;
						}
						// Health is checked only on frames when a volley fires.
						if (controller.GetHealthPct () <= 66f) {
							bulletMgr.ClearScreen ();
							phase = 4;
							loopCount = 0;
							shootTimer = 0.5f;
							for (int i = 0; i < 25; i++) {
								powerUpMgr.SetPowerUp (myTransform.position+new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
							}
						}
					}
					break;
				
				case 4:
					dist = Vector2.Distance (myTransform.position, movePos);
					myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 0.75f * Time.deltaTime);
					if (dist < 0.1f) {
						movePos = new Vector2 (Random.Range (-3f, 3f), Random.Range (2.5f, 3.5f));
					}
					shootTimer -= Time.deltaTime;
					if (shootTimer <= 0f) {
						controller.ShootSound ();
						// The 61-volley cycle starts with 16 spiral volleys of 16 bullets (8
						// directions 45 apart per side, with the base turning 30 per volley). It
						// then fires 45 bursts of 8 bullets every 0.1 seconds, each at a random
						// whole-degree angle from 0 to 359 and a random speed from 1.5 to 4.
						if (loopCount <= 15) {
							for (int i = 0; i < 8; i++) {
								for (int j = 0; j < 2; j++) {
									bulletMgr.SetBullet (myTransform.position + new Vector3 (j == 0 ? -1.78f : 1.78f, 0.8f), loopCount * 30 + i * 45f, 1.5f, 1f, 3);
								}
							}
							shootTimer = 0.05f;
						} else {
							for (int j = 0; j < 2; j++) {
								for (int i = 0; i < 4; i++) {
									bulletMgr.SetBullet (myTransform.position + new Vector3 (j == 0 ? -0.98f : 0.98f, 1.05f), Random.Range (0, 360), Random.Range (1.5f, 4f), 1f, 4);
								}
							}
							shootTimer = 0.1f;
						}
						loopCount++;
						if (loopCount > 60) {
							loopCount = 0;
						}
						if (controller.GetHealthPct () <= 33f) {
							bulletMgr.ClearScreen ();
							phase = 5;
							loopCount = 0;
							shootTimer = 0.5f;
							for (int i = 0; i < 25; i++) {
								powerUpMgr.SetPowerUp (myTransform.position+new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
							}
						}
					}
					break;
				
				case 5:
					dist = Vector2.Distance (myTransform.position, movePos);
					myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 0.75f * Time.deltaTime);
					if (dist < 0.1f) {
						movePos = new Vector2 (Random.Range (-3f, 3f), Random.Range (2.5f, 3.5f));
					}
					shootTimer -= Time.deltaTime;
					if (shootTimer <= 0f) {
						controller.ShootSound ();
						// Volleys 0 to 25 fire 15 bullets per side, stepping 45 from a base of
						// loopCount * 30. Volleys 26 to 60 fire 4 bullets per side: the left side
						// turns by +15 per volley and the right by -15, with speeds of 2, 4, 6 and
						// 8. This phase has no exit in this method.
						if (loopCount <= 25) {
							for (int i = 0; i < 15; i++) {
								for (int j = 0; j < 2; j++) {
									bulletMgr.SetBullet (myTransform.position + new Vector3 (j == 0 ? -1.78f : 1.78f, 0.8f), loopCount * 30 + i * 45f, 1.5f, 1f, 3);
								}
							}
							shootTimer = 0.05f;
						} else {
							for (int j = 0; j < 2; j++) {
								for (int i = 0; i < 4; i++) {
									bulletMgr.SetBullet (myTransform.position + new Vector3 (j == 0 ? -0.98f : 0.98f, 1.05f), j == 0 ? (loopCount * 15) : (-loopCount * 15), i * 2 + 2, 1f, i == 0 ? 7 : 6);
								}
							}
							shootTimer = 0.05f;
						}
						loopCount++;
						if (loopCount > 60) {
							loopCount = 0;
						}
					}
					break;
				}
			}
	}

	IEnumerator GrowBarrier () {
		// Each frame the barrier widens by 1 and heightens by 0.5 per second until x reaches 4. It
		// is then snapped to exactly (4, 2, 1) to drop any overshoot.
		while (barrierTransform.localScale.x < 4f) {
			barrierTransform.localScale += new Vector3 (1f * Time.deltaTime, 0.5f * Time.deltaTime, 0f);
			yield return null;
		}

		barrierTransform.localScale = new Vector3 (4f, 2f, 1f);
	}

	public void PlayExplosion () {
		StartCoroutine (Explode ());
	}

	/// <summary>
	/// Spawns 3 explosions per frame for 50 frames (150 in all), scattered within ±4 by ±2.5 of the
	/// boss's current position.
	/// </summary>
	IEnumerator Explode () {
		for (int i = 0; i < 50; i++) {
			for (int j = 0; j < 3; j++) {
				Instantiate (explosionObject, myTransform.position + new Vector3 (Random.Range(-4f, 4f), Random.Range(-2.5f, 2.5f), 0f), Quaternion.identity);
			}
			yield return null;
		}
	}
}
