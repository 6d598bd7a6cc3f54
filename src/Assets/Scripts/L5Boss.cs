/*
 * Runs the level-5 boss fight: an entry approach followed by six firing phases, indexed 0 to 5,
 * which advance as health drops past fixed percentages. Each frame, Update does three things. It
 * eases the boss toward a target point, which is re-rolled at random once the entry is over. It
 * fires the current phase's pattern when shootTimer runs out. It then scans bullet pool slots
 * 0–1999 to slow, split, steer or cancel bullets by their type number. Leaving any of phases 0–4
 * clears the screen, resets shootTimer and loopCount, and scatters 25 power-ups. Awake needs
 * objects tagged GameController and Player to exist.
 */
using UnityEngine;

public class L5Boss : MonoBehaviour {

	public GameObject bulletClearEffect;
	
	private PowerUpManager powerUpMgr;
	private EnemyController controller;
	private Transform myTransform;
	private Transform playerTransform;
	private BulletManager bulletMgr;
	private Vector2 movePos;
	/// <summary>
	/// shootTimer counts down to the next volley, and moveTimer counts down to the next random move
	/// target.
	/// </summary>
	private float shootTimer, moveTimer;
	/// <summary>
	/// loopCount counts volleys within the current phase. phase is -1 during entry; once health
	/// reaches 0 in phase 5 it becomes 6, which matches no case, so firing stops.
	/// </summary>
	private int loopCount, phase;
	/// <summary>
	/// Flips the turn direction of the phase 3 spiral after each completed sweep.
	/// </summary>
	private bool spinReversed;
	private void Awake () {
		powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
		controller = GetComponent<EnemyController>();
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start () {
		// Phase thresholds below are percentages of this 3000, stepping down by 500 hp each:
		// 83.3%, 66.7%, 50%, 33.3%, 16.7% and 0%.
		controller.SetTotalHealth(3000);
		controller.SetCurrentHealth(3000);
		shootTimer = 0f;
		moveTimer = 0f;
		loopCount = 0;
		// Starting at -1 keeps the random re-targeting off, so the boss heads straight for (0, 3)
		// first.
		phase = -1;
		movePos = new Vector2(0f, 3f);
		Debug.Log("Boss 5 Health Is:" + controller.GetHealthPct());
		spinReversed = false;
		controller.BossEnterSound();
	}

	private void Update () {
		if(controller.GetAlive() && controller.enabled) {
			// Lerp covers a fixed fraction of the remaining gap each frame, so the boss slows as
			// it closes in; at 60 fps that is about 0.55% of the gap per frame.
			myTransform.position = Vector2.Lerp(myTransform.position, movePos, 0.33f * Time.deltaTime);
			moveTimer -= Time.deltaTime;
			if(moveTimer <= 0f && phase != -1) {
				movePos = new Vector2(Random.Range(-4f, 4f), Random.Range(3f, 5f));
				moveTimer = Random.Range(1f, 2f);
			}
			switch(phase) {
				// Enter
			case -1:	
				float enterDist = Vector2.Distance(myTransform.position, movePos);
				// The entry ends once the boss is within 0.25 units of (0, 3), because the Lerp
				// approach never lands exactly.
				if(enterDist < 0.25f) {
					phase = 0;
				}
				break;
				// Sine
			case 0:
				shootTimer -= Time.deltaTime;
				if(shootTimer <= 0f) {
					controller.ShootSound();
					for(int i = 0; i < 3; i++) {
						// Three type-4 bullets at 135°, 180° and 225°; the pool scan below tracks
						// type 4 to split them later.
						bulletMgr.SetBullet(myTransform.position + new Vector3(0f, -0.77f), 135f + (i * 45f), 6f, 1f, 4);
					}
					loopCount++;
					// The delay follows a sine of game time between 0 and 1 second, with a period
					// of about 5.2 s. Near the trough the boss fires almost every frame.
					shootTimer = (0.5f * (Mathf.Sin(1.2f * Time.time))) + 0.5f;
				}
				// The health check runs after firing in the same frame, so a volley can still go
				// out on the frame the phase changes.
				if(controller.GetHealthPct() <= 83.3f) {
					phase += 1;
					shootTimer = 0.5f;
					loopCount = 0;
					bulletMgr.ClearScreen();
					for(int i = 0; i < 25; i++) {
						powerUpMgr.SetPowerUp((Vector2)myTransform.position + new Vector2(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
					}
				}
				// A type-4 bullet loses 5 units/s of speed, so starting from 6 it stops after 1.2
				// s. It is then replaced by two type-13 bullets, one aimed at the player and one
				// 180° away, and deactivated.
				for(int i = 0; i < 2000; i++) {
					Bullet bullet = bulletMgr.GetBullet(i);
					if(bullet.gameObject.activeSelf && bullet.GetBulletType() == 4) {
						bullet.AddSpeed(-5f * Time.deltaTime);
						if(bullet.GetSpeed() <= 0f) {
							for(int u = 0; u < 2; u++) {
								bulletMgr.SetBullet(bullet.GetPosition(), bulletMgr.RotateToPoint(playerTransform.position, bullet.GetPosition()) + (u * 180), 2.5f, 1f, 13);
							}
							bullet.gameObject.SetActive(false);
						}
					}
				}
				break;
				// MiniCircles
			case 1:
				shootTimer -= Time.deltaTime;
				if(shootTimer <= 0f) {
					controller.ShootSound();
					// Volleys 0–14 place ring bursts every 0.01 s. Volleys 15–75 fire two opposite
					// type-10 bullets from the boss every 0.1 s. The counter wraps after 75,
					// giving a 76-volley cycle.
					if(loopCount < 15) {
						for(int i = 0; i < 3; i++) {
							// Three type-7 bullets are spawned 120° apart on a circle of radius 2
							// around the player. The circle turns 0.3 rad per volley, and the
							// headings turn 9° per volley.
							bulletMgr.SetBullet(new Vector3((2f * Mathf.Cos((loopCount * 0.3f) + (Mathf.Deg2Rad * i * 120f))) + playerTransform.position.x, (2f * Mathf.Sin((loopCount * 0.3f) + (Mathf.Deg2Rad * i * 120f))) + playerTransform.position.y), loopCount * 9f + (i * 120f), 5f, 1f, 7);
						}
						shootTimer = 0.01f;
					} else {
						for(int i = 0; i < 2; i++) {
							bulletMgr.SetBullet(myTransform.position + new Vector3(0f, -0.77f), (loopCount * 10f) + (i * 180f), 2f, 1f, 10);
						}
						shootTimer = 0.1f;
					}
					loopCount++;
					if(loopCount > 75) {
						loopCount = 0;
					}
				}
				if(controller.GetHealthPct() <= 66.7f) {
					phase += 1;
					shootTimer = 0.5f;
					loopCount = 0;
					bulletMgr.ClearScreen();
					for(int i = 0; i < 25; i++) {
						powerUpMgr.SetPowerUp((Vector2)myTransform.position + new Vector2(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
					}
				}
				for(int i = 0; i < 2000; i++) {
					Bullet bullet = bulletMgr.GetBullet(i);
					if(bullet.gameObject.activeSelf) {
						// Only during the first 45 volleys of a cycle, type-7 bullets that pass
						// |x| > 4 get a mirrored heading, a speed of 2 and type 6. Retyping them
						// means each one bounces only once.
						if(loopCount < 45 && bullet.GetBulletType() == 7) {
							if(bullet.transform.position.x < -4f || bullet.transform.position.x > 4f) {
								// Negating the z Euler angle mirrors the heading about the
								// vertical axis.
								bullet.transform.localEulerAngles = new Vector3(0f, 0f, bullet.transform.localEulerAngles.z * -1f);
								bullet.SetSpeed(2f);
								bullet.SetBulletType(6);
							}
						}
						if(bullet.GetBulletType() == 10) {
							// Type-10 bullets start at speed 2 and lose 2 units/s, so they come to
							// rest after about 1 s.
							bullet.AddSpeed(-2f * Time.deltaTime);
						}
					}
				}
				break;
			case 2:
				shootTimer -= Time.deltaTime;
				if(shootTimer <= 0f) {
					controller.ShootSound();
					for(int i = 0; i < 3; i++) {
						bulletMgr.SetBullet(myTransform.position + new Vector3(0f, -0.77f), 135f + (i * 45f), 6f, 1f, 4);
					}
					loopCount++;
					// The delay swings between 0.25 and 0.75 s, so this phase fires more steadily
					// than phase 0.
					shootTimer = (0.25f * (Mathf.Sin(0.9f * Time.time))) + 0.5f;
				}
				if(controller.GetHealthPct() <= 50f) {
					phase += 1;
					shootTimer = 0.5f;
					loopCount = 0;
					bulletMgr.ClearScreen();
					for(int i = 0; i < 25; i++) {
						powerUpMgr.SetPowerUp((Vector2)myTransform.position + new Vector2(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
					}
				}
				for(int i = 0; i < 2000; i++) {
					Bullet bullet = bulletMgr.GetBullet(i);
					if(bullet.gameObject.activeSelf && bullet.GetBulletType() == 4) {
						bullet.AddSpeed(-5f * Time.deltaTime);
						if(bullet.GetSpeed() <= 0f) {
							// Five type-13 bullets spaced 72°, with the first aimed at the player,
							// so the split covers a full circle.
							for(int u = 0; u < 5; u++) {
								bulletMgr.SetBullet(bullet.GetPosition(), bulletMgr.RotateToPoint(playerTransform.position, bullet.GetPosition()) + (u * 72f), 2.5f, 1f, 13);
							}
							bullet.gameObject.SetActive(false);
						}
					}
				}
				break;
			case 3:
				shootTimer -= Time.deltaTime;
				if(shootTimer <= 0f) {
					controller.ShootSound();
					// Each shot turns 6° further, clockwise or counter-clockwise depending on
					// spinReversed. Shots 0–35 sweep 210° in about 0.9 s at 0.025 s apart.
					bulletMgr.SetBullet(myTransform.position + new Vector3(0f, -0.77f), 0f + loopCount * (spinReversed ? 6f : -6f), 4f, 1f, 4);
					loopCount++;
					// After 36 shots, three type-12 bullets go out at the player's angle and ±45°.
					// The counter then resets and the spin direction flips.
					if(loopCount > 35) {
						for(int i = 0; i < 3; i++) {
							bulletMgr.SetBullet(myTransform.position + new Vector3(0f, -0.77f), bulletMgr.RotateToPoint(playerTransform.position, myTransform.position) - 45f + (i * 45f), 6f, 1f, 12);
						}
						loopCount = 0;
						spinReversed = !spinReversed;
					}
					shootTimer = 0.025f;
				}
				if(controller.GetHealthPct() <= 33.3f) {
					phase += 1;
					shootTimer = 0.5f;
					loopCount = 0;
					bulletMgr.ClearScreen();
					for(int i = 0; i < 25; i++) {
						powerUpMgr.SetPowerUp((Vector2)myTransform.position + new Vector2(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
					}
				}
				for(int i = 0; i < 2000; i++) {
					Bullet bullet = bulletMgr.GetBullet(i);
					if(bullet.gameObject.activeSelf) {
						if(bullet.GetBulletType() == 4) {
							// Type-4 bullets that climb above y 4.69 are re-aimed at the player.
							if(bullet.GetPosition().y > 4.69f) {
								bullet.SetRotation(bulletMgr.RotateToPoint(playerTransform.position, bullet.GetPosition()));
							}
						}
						// Each active type-12 bullet scans the whole pool. It cancels any active
						// bullet whose type is above 2 and not 12 within 0.33 units, spawning
						// bulletClearEffect where that bullet was.
						if(bullet.GetBulletType() == 12) {
							for(int x = 0; x < 2000; x++) {
								Bullet target = bulletMgr.GetBullet(x);
								if(target.gameObject.activeSelf && target.GetBulletType() > 2 && target.GetBulletType() != 12) {
									float dist = Vector2.Distance(bullet.GetPosition(), target.GetPosition());
									if(dist < 0.33f) {
										Instantiate(bulletClearEffect, target.GetPosition(), Quaternion.identity);
										target.gameObject.SetActive(false);
									}
								}
							}
						}
					}
				}
				break;
				// Sine
			case 4:
				shootTimer -= Time.deltaTime;
				if(shootTimer <= 0f) {
					controller.ShootSound();
					for(int i = 0; i < 5; i++) {
						// Five type-4 bullets spaced 72°, with the first aimed at the player from
						// the firing point 0.77 below the boss.
						bulletMgr.SetBullet(myTransform.position + new Vector3(0f, -0.77f), bulletMgr.RotateToPoint(playerTransform.position, myTransform.position + new Vector3(0f, -0.77f)) + (i * 72f), 6f, 1f, 4);
					}
					loopCount++;
					shootTimer = (0.25f * (Mathf.Sin(0.9f * Time.time))) + 0.5f;
				}
				if(controller.GetHealthPct() <= 16.7f) {
					phase += 1;
					shootTimer = 0.5f;
					loopCount = 0;
					bulletMgr.ClearScreen();
					for(int i = 0; i < 25; i++) {
						powerUpMgr.SetPowerUp((Vector2)myTransform.position + new Vector2(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
					}
				}
				for(int i = 0; i < 2000; i++) {
					Bullet bullet = bulletMgr.GetBullet(i);
					if(bullet.gameObject.activeSelf && bullet.GetBulletType() == 4) {
						bullet.AddSpeed(-5f * Time.deltaTime);
						if(bullet.GetSpeed() <= 0f) {
							for(int u = 0; u < 5; u++) {
								bulletMgr.SetBullet(bullet.GetPosition(), bulletMgr.RotateToPoint(playerTransform.position, bullet.GetPosition()) + (u * 72f), 2.5f, 1f, 13);
							}
							bullet.gameObject.SetActive(false);
						}
					}
				}
				break;
			case 5:
				shootTimer -= Time.deltaTime;
				if(shootTimer <= 0f) {
					controller.ShootSound();
					// One random offset within ±1 per volley moves the whole ring of ten bullets,
					// which are 40° apart and have speed 1.
					Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
					for(int i = 0; i < 10; i++) {
						bulletMgr.SetBullet(myTransform.position + offset, i * 40f, 1f, 1f, 4);
					}
					// Fires on volleys 15, 30, 45 and so on: three type-12 bullets from y 6 at x =
					// -3.5, 0 and 3.5, all heading 180°.
					if(loopCount % 15 == 0 && loopCount > 1) {
						for(int i = 0; i < 3; i++) {
							bulletMgr.SetBullet(new Vector3(-3.5f + (i * 3.5f), 6f), 180f, 7f, 1f, 12);
						}
					}
					loopCount++;
					shootTimer = 0.5f;
				}
				// This transition scatters no power-ups; it only clears bullets and moves phase to
				// 6.
				if(controller.GetHealthPct() <= 0f) {
					phase += 1;
					shootTimer = 0.5f;
					loopCount = 0;
					bulletMgr.ClearScreen();
				}
				for(int i = 0; i < 2000; i++) {
					Bullet bullet = bulletMgr.GetBullet(i);
					if(bullet.gameObject.activeSelf) {
						if(bullet.GetBulletType() == 4) {
							// Type-4 bullets beyond |x| > 3.5 get their rotation negated, which
							// reflects them off the side bounds.
							if(bullet.GetPosition().x < -3.5f || bullet.GetPosition().x > 3.5f) {
								bullet.SetRotation(bullet.GetRotation() * -1f);
							}
						}
						if(bullet.GetBulletType() == 12) {
							for(int x = 0; x < 2000; x++) {
								Bullet target = bulletMgr.GetBullet(x);
								if(target.gameObject.activeSelf && target.GetBulletType() > 2 && target.GetBulletType() != 12) {
									float dist = Vector2.Distance(bullet.GetPosition(), target.GetPosition());
									// Bullets 0.33–0.66 units from a type-12 bullet are turned to
									// 180° at a random speed of 3–6. Bullets closer than 0.33 are
									// cancelled.
									if(dist < 0.66f && dist >= 0.33f) {
										target.SetRotation(180f);
										target.SetSpeed(Random.Range(3f, 6f));
									}
									if(dist < 0.33f) {
										Instantiate(bulletClearEffect, target.GetPosition(), Quaternion.identity);
										target.gameObject.SetActive(false);
									}
								}
							}
						}
					}
				}
				break;
			}
		}
	}
}
