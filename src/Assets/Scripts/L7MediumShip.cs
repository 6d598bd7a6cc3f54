/*
 * Drifts a medium ship straight down toward y = -6 at 0.25 units/s. It first fires after a random
 * 0.5–1 s, then once per second sends out five type 9 bullets on one shared random heading.
 */
using UnityEngine;

public class L7MediumShip : MonoBehaviour
{
	private EnemyController controller;
	private Transform myTransform;
	private BulletManager bulletMgr;
	private Vector2 movePos;
	private float shootTimer;
	private int loopCount;
	
	void Awake()
	{
		controller = GetComponent<EnemyController>();
		myTransform = transform;
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}
	
	void Start()
	{
		controller.SetTotalHealth(25);
		controller.SetCurrentHealth(25);
		// The integer Random.Range excludes its upper bound, so this drops 5 to 8 parts.
		controller.SetPartsToDrop(Random.Range(5, 9));
		
		shootTimer = Random.Range(0.5f, 1f);
		loopCount = 0;
		
		movePos = new Vector2(myTransform.position.x, -6f);
	}
	
	void Update()
	{
		if(controller.GetAlive() && controller.enabled)
		{
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, 0.25f * Time.deltaTime);
			shootTimer -= Time.deltaTime;
			
			if(shootTimer <= 0f)
			{
				controller.ShootSound();
				
				float angle = Random.Range(0, 360);
				for(int i = 0; i < 5; i++)
				{
					// All five bullets share one angle with speeds 2, 2.5, 3, 3.5 and 4, so they
					// spread out into a line along it.
					bulletMgr.SetBullet(myTransform.position, angle, 2f + i * 0.5f, 1f, 9);
				}
				
				loopCount++;
				
				shootTimer = 1f;
			}
		}
	}
}
