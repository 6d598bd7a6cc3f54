/*
 * Runs a seven-stage boss fight from Update. Each frame the boss glides toward movePos, and
 * phaseCount picks the attack pattern. Most phases fire a volley whenever shootTimer runs out;
 * NextLoop counts that volley in loopCount and sets the next delay. Some phases then scan the
 * shared bullet pool and reshape bullets by their type code. NextPhase moves on once health falls
 * to a percentage, while phases 2 and 5 instead hide the boss, spawn enemies, and move on after a
 * fixed number of spawns.
 */
using UnityEngine;

public class L7Boss : MonoBehaviour
{
	private EnemyController controller;
	private Transform myTransform;
	private Transform playerTransform;
	private BulletManager bulletMgr;
	private EnemyManager enemyMgr;
	private PowerUpManager powerUpMgr;
	private Vector2 movePos;
	private float shootTimer;
	private float moveSpeed;
	private float outTimer;
	private int loopCount;
	/// <summary>
	/// Starts at -1 for the entry glide, then counts up through 7.
	/// </summary>
	private int phaseCount;
	/// <summary>
	/// Read only in phase 4, to step through its three-part cycle.
	/// </summary>
	private int subPhaseCount;
	
	void Awake()
	{
		controller = GetComponent<EnemyController>();
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
		enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
		powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
	}
	
	void Start()
	{
		controller.SetTotalHealth(4500);
		controller.SetCurrentHealth(4500);
		
		loopCount = 0;
		// Phase -1 fires nothing and only waits until the boss reaches movePos.
		phaseCount = -1;
		subPhaseCount = 0;
		
		moveSpeed = 0.5f;
		outTimer = 0;
		
		movePos = new Vector2(myTransform.position.x, 3.5f);
		
		controller.BossEnterSound();
	}
	
	void Update()
	{
		if(controller.GetAlive() == true && controller.enabled == true)
		{
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, moveSpeed * Time.deltaTime);
			// shootTimer is never set in Start, so it is already at or below zero when phase 0
			// begins and the first volley fires at once.
			shootTimer -= Time.deltaTime;
			
			switch(phaseCount)
			{
				case -1:
					float distance = Vector2.Distance(myTransform.position, movePos);
					// A 0.25-unit tolerance counts as arrived, so the boss need not land exactly
					// on movePos.
					if(distance <= 0.25f)
					{
						phaseCount = 0;
					}
					break;
				case 0:
					if(shootTimer <= 0)
					{
						controller.ShootSound();
						// Two bullets 180 degrees apart sit on a unit circle around the boss, and
						// their angle turns back 10 degrees per volley: loopCount 3 gives -30 and
						// 150.
						for(int i = 0; i < 2; i++)
						{
							Vector2 firePos = new Vector2(1f * Mathf.Cos(Mathf.Deg2Rad * (-(loopCount*10) + (i*180))) + myTransform.position.x,
															 1f * Mathf.Sin(Mathf.Deg2Rad * (-(loopCount*10) + (i*180))) + myTransform.position.y);
							bulletMgr.SetBullet(firePos, -(loopCount*10) + i * 180, 3f, 1f, 7);
						}
						
						// This is true at loopCount 0, 25, 50 and so on, so the boss picks a new
						// random spot every 25 volleys.
						if(loopCount % 25 == 0)
						{
							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
						}
						
						NextLoop(0.05f);
					}
					
					// Each type 7 bullet loses 1 unit/s of speed every second, so one fired at 3
					// stops after about 3 s. It is then swapped for a type 8 bullet aimed at the
					// player within ±45 degrees.
					for(int i = 0; i < 2000; i++)
					{
						Bullet myBullet = bulletMgr.GetBullet(i);
						if(myBullet.gameObject.activeSelf == true && myBullet.GetBulletType() == 7)
						{
							myBullet.AddSpeed(-Time.deltaTime);
							if(myBullet.GetSpeed() <= 0)
							{
								bulletMgr.SetBullet(myBullet.GetPosition(), 
													bulletMgr.RotateToPoint(playerTransform.position, myBullet.GetPosition()) + Random.Range(-45f, 45f),
													2f, 1f, 8);
								myBullet.gameObject.SetActive(false);
							}
						}
					}
					
					// NextPhase is checked every frame; its true result is used so the new movePos
					// is set only once, on the frame the phase changes.
					if(NextPhase(83.3f))
					{
						movePos = new Vector2(0f, 3f);
					}
					break;
				case 1:
					if(shootTimer <= 0)
					{
						controller.ShootSound();
						// Fires type 6 bullets toward 0, 90, 180 and 270 degrees.
						for(int i = 0; i < 4; i++)
						{
							bulletMgr.SetBullet(myTransform.position, i * 90, 5f, 1f, 6);
						}
						
						// Every 55 volleys, starting at 0, five type 12 bullets drop in from y = 6
						// at random x.
						if(loopCount % 55 == 0)
						{
							for(int i = 0; i < 5; i++)
							{
								bulletMgr.SetBullet(new Vector3(Random.Range(-5f, 5f), 6.0f), 180, Random.Range(1f, 3f), 1f, 12);
							}
						}
						
						NextLoop(0.25f);
					}
					
					for(int i = 0; i < 2000; i++)
					{
						Bullet myBullet = bulletMgr.GetBullet(i);
						if(myBullet.gameObject.activeSelf == true && myBullet.GetBulletType() == 6)
						{
							distance = Vector2.Distance(myBullet.GetPosition(), myTransform.position);
							// Distance is measured from the boss's current position. At 1.5 units
							// each type 6 bullet splits into two type 7 bullets at its heading ±45
							// degrees; once loopCount passes 55 they get random headings at half
							// speed instead.
							if(distance >= 1.5f)
							{
								for(int j = 0; j < 2; j++)
								{
									bulletMgr.SetBullet(myBullet.GetPosition(), 
														loopCount > 55 ? Random.Range(0, 360) : myBullet.GetRotation() - 45 + (j*90), 
														loopCount > 55 ? 2.5f : 5f,
														1f, 7);
								}
								myBullet.gameObject.SetActive(false);
							}
						}
					}
					
					if(NextPhase(66.7f))
					{
						// Sends the boss straight up to y = 7.5, which is where phase 2 waits.
						movePos = new Vector2(myTransform.position.x, 7.5f);
					}
					break;
				case 2:
					distance = Vector2.Distance(myTransform.position, movePos);
					if(distance <= 0.25f)
					{
						// The collider stays off until the spawn count is done.
						gameObject.GetComponent<BoxCollider2D>().enabled = false;
						
						outTimer -= Time.deltaTime;
						
						// outTimer starts at 0, so the first enemy in phase 2 appears at once.
						// Random.Range(0, 2) on ints yields enemy type 0 or 1.
						if(outTimer <= 0f)
						{							
							enemyMgr.SetEnemy(new Vector2(Random.Range(-4f, 4f), 6.5f), Random.Range(0, 2));
							outTimer = 1f;
							loopCount++;
							
							// NextPhase reset loopCount on entry, so this trips after 181 spawns,
							// about three minutes at one per second.
							if(loopCount > 180)
							{
								phaseCount = 3;
								loopCount = 0;
								gameObject.GetComponent<BoxCollider2D>().enabled = true;
								movePos = new Vector2(0f, 4f);
							}
						}
					}
					break;
				case 3:
					if(shootTimer <= 0)
					{
						controller.ShootSound();
						for(int i = 0; i < 3; i++)
						{
							Vector2 firePos = new Vector2(1f * Mathf.Cos(Mathf.Deg2Rad * (-(loopCount*10) + (i*120))) + myTransform.position.x,
															 1f * Mathf.Sin(Mathf.Deg2Rad * (-(loopCount*10) + (i*120))) + myTransform.position.y);
							bulletMgr.SetBullet(firePos, -(loopCount*10) + i * 120, 3f, 1f, 7);
						}
						
						if(loopCount % 25 == 0)
						{
							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
						}
						
						NextLoop(0.05f);
					}
					
					for(int i = 0; i < 2000; i++)
					{
						Bullet myBullet = bulletMgr.GetBullet(i);
						if(myBullet.gameObject.activeSelf == true && myBullet.GetBulletType() == 7)
						{
							// Here the slowdown is 2 units/s, so a speed-3 bullet stops after 1.5
							// s and becomes a type 8 bullet with a random heading.
							myBullet.AddSpeed(-2.0f * Time.deltaTime);
							if(myBullet.GetSpeed() <= 0)
							{
								bulletMgr.SetBullet(myBullet.GetPosition(), Random.Range(0, 360), 2f, 1f, 8);
								myBullet.gameObject.SetActive(false);
							}
						}
					}
					
					NextPhase(50f);
					break;
				case 4:
					if(shootTimer <= 0)
					{
						controller.ShootSound();
						switch(subPhaseCount)
						{
							case 0:
								for(int i = 0; i < 2; i++)
								{
									// Drops one bullet from each of x = -4 and x = 4 straight down
									// every 0.01 s.
									bulletMgr.SetBullet(new Vector3(-4 + i * 8, 6), 180, 5f, 1f, 6);
								}
								
								// The check runs before NextLoop, so this part fires 32 volleys
								// (loopCount 0 to 31).
								if(loopCount > 30)
								{
									subPhaseCount++;
								}
								NextLoop(0.01f);
								break;
							case 1:
								for(int i = 0; i < 10; i++)
								{
									bulletMgr.SetBullet(myTransform.position, Random.Range(0, 360), Random.Range(3f, 5f), 1f, 3);
								}
								
								// This part fires volleys at loopCount 32 to 36, five bursts of 10
								// random bullets.
								if(loopCount > 35)
								{
									subPhaseCount++;
								}
								
								NextLoop(0.25f);
								break;
							case 2:
								// Aims every live type 6 bullet at the player and relabels it type
								// 7 so it is not aimed again. No new shootTimer is set here, so
								// the next frame starts part 0 again.
								for(int i = 0; i < 2000; i++)
								{
									Bullet myBullet = bulletMgr.GetBullet(i);
									if(myBullet.gameObject.activeSelf == true && myBullet.GetBulletType() == 6)
									{
										myBullet.SetRotation(bulletMgr.RotateToPoint(playerTransform.position, myBullet.GetPosition()));
										myBullet.SetBulletType(7);
									}
								}
								
								movePos = new Vector2(Random.Range(-4f, 4f), Random.Range(2.5f, 4.5f));
								loopCount = 0;
								subPhaseCount = 0;
								break;
								
						}
					}
					
					if(NextPhase(33.3f))
					{
						movePos = new Vector2(myTransform.position.x, 7.5f);
					}
					
					break;
				case 5:
					distance = Vector2.Distance(myTransform.position, movePos);
					if(distance <= 0.25f)
					{
						gameObject.GetComponent<BoxCollider2D>().enabled = false;
						
						outTimer -= Time.deltaTime;
						
						if(outTimer <= 0f)
						{							
							enemyMgr.SetEnemy(new Vector2(Random.Range(-4f, 4f), 6.5f), Random.Range(0, 2));
							outTimer = 1f;
							loopCount++;
							
							if(loopCount > 180)
							{
								phaseCount = 6;
								loopCount = 0;
								gameObject.GetComponent<BoxCollider2D>().enabled = true;
								movePos = new Vector2(0f, 4f);
							}
						}
					}
					break;
				case 6:
					if(shootTimer <= 0)
					{
						controller.ShootSound();
						for(int i = 0; i < 3; i++)
						{
							Vector2 firePos = new Vector2(1f * Mathf.Cos(Mathf.Deg2Rad * (-(loopCount*10) + (i*120))) + myTransform.position.x,
															 1f * Mathf.Sin(Mathf.Deg2Rad * (-(loopCount*10) + (i*120))) + myTransform.position.y);
							bulletMgr.SetBullet(firePos, -(loopCount*10) + i * 120, 3f, 1f, 7);
						}
						
						if(loopCount % 25 == 0)
						{
							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
						}
						
						NextLoop(0.05f);
					}
					
					for(int i = 0; i < 2000; i++)
					{
						Bullet myBullet = bulletMgr.GetBullet(i);
						if(myBullet.gameObject.activeSelf == true)
						{
							if(myBullet.GetBulletType() == 7)
							{
								myBullet.AddSpeed(-2.0f * Time.deltaTime);
								if(myBullet.GetSpeed() <= 0)
								{
									// Random.Range(8, 10) on ints gives type 8 or 9, and the type
									// 9 ones speed up by 2 units/s each second.
									bulletMgr.SetBullet(myBullet.GetPosition(), Random.Range(0, 360), 2f, 1f, Random.Range(8, 10));
									myBullet.gameObject.SetActive(false);
								}
							}
							if(myBullet.GetBulletType() == 9)
							{
								myBullet.AddSpeed(2.0f * Time.deltaTime);
							}
						}
					}
					
					// After phase 6 comes the last phase, which never calls NextPhase.
					NextPhase(16.7f);
					break;
				case 7:
					if(shootTimer <= 0)
					{
						controller.ShootSound();
						for(int i = 0; i < 3; i++)
						{
							// The angle turns 25 degrees per volley, while the radius
							// 2·sin(0.1·loopCount) swings between -2 and 2, repeating about every
							// 63 volleys. A negative radius puts a bullet on the far side of the
							// boss.
							float myAngle = loopCount*25 + (i*120);
							float myLength = 2f * Mathf.Sin(0.1f * loopCount);

							Vector3 firePos = new Vector3(myLength * Mathf.Cos(myAngle * Mathf.Deg2Rad) + myTransform.position.x,
															 myLength * Mathf.Sin(myAngle * Mathf.Deg2Rad) + myTransform.position.y);
							bulletMgr.SetBullet(firePos, myAngle, 3f, 1f, 3);
						}

						// After volley 150, a second slower ring is added at the same spots.
						if(loopCount > 150)
						{
							for(int i = 0; i < 3; i++)
							{
								float myAngle = loopCount*25 + (i*120);
								float myLength = 2f * Mathf.Sin(0.1f * loopCount);

								Vector3 firePos = new Vector3(myLength * Mathf.Cos(myAngle * Mathf.Deg2Rad) + myTransform.position.x,
																 myLength * Mathf.Sin(myAngle * Mathf.Deg2Rad) + myTransform.position.y);
								bulletMgr.SetBullet(firePos, myAngle, 2f, 1f, 3);
							}
						}
						
						// After volley 350, every 15th volley also drops a type 12 bullet from the
						// top.
						if(loopCount > 350)
						{
							if(loopCount % 15 == 0)
							{
								bulletMgr.SetBullet(new Vector3(Random.Range(-4f, 4f), 6.0f), 180, Random.Range(2f, 4f), 1f, 12);
							}
						}
						
						if(loopCount % 25 == 0)
						{
							movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
						}

						NextLoop(0.05f);
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// On passing the threshold, it clears all bullets, pauses fire for 1 s, resets the volley
	/// count and scatters 25 type 0 power-ups within 2 units of the boss. It moves at most one
	/// phase per call, so a large health drop still goes one step at a time.
	/// </summary>
	bool NextPhase(float healthPct)
	{
		if(controller.GetHealthPct() <= healthPct)
		{
			phaseCount++;
			loopCount = 0;
			shootTimer = 1f;
			
			bulletMgr.ClearScreen();
			
			for(int i = 0; i < 25; i++)
			{
				powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The time argument is the delay in seconds before the next volley.
	/// </summary>
	void NextLoop(float time)
	{
		loopCount++;
		shootTimer = time;
	}
}
