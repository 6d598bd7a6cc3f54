/*
 * Drives a medium level-5 enemy that sinks toward y -6 while its target point slides sideways,
 * turning to face that point. It fires in two bursts. Each burst is one aimed type-12 bullet
 * followed by ten volleys of two randomly aimed type-13 bullets. After the second burst it stops
 * firing, and it destroys itself below y -5.75.
 */
using UnityEngine;

public class L5MediumShip : MonoBehaviour {

	private EnemyController controller;
	private Transform myTransform;
	private Transform playerTransform;
	private BulletManager bulletMgr;
	private Vector2 movePos;
	private float shootTimer;
	private int loopCount, phaseCount;
	private bool moveLeft;
	private void Awake () {
		controller = GetComponent<EnemyController>();
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start () {
		controller.SetTotalHealth(25);
		controller.SetCurrentHealth(25);
		// The integer Random.Range excludes its upper bound, so 5–8 parts.
		controller.SetPartsToDrop(Random.Range(5, 9));
		shootTimer = Random.Range(1f, 3f);
		loopCount = 0;
		phaseCount = 0;
		movePos = new Vector2(myTransform.position.x, -6f);
		// Range(0, 2) returns 0 or 1, giving an even chance of either drift direction.
		moveLeft = Random.Range(0, 2) == 0 ? false : true;
	}

	private void Update () {
		if(controller.GetAlive() && controller.enabled) {
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, Time.deltaTime);
			// The target slides 1 unit/s sideways while the ship chases it at 1 unit/s, so the
			// path curves.
			movePos.x += moveLeft ? -Time.deltaTime : Time.deltaTime;
			myTransform.localEulerAngles = new Vector3(0f, 0f, bulletMgr.RotateToPoint(movePos, myTransform.position));
			shootTimer -= Time.deltaTime;
			// loopCount runs 0–10, which is 11 volleys per burst; phaseCount limits it to two
			// bursts.
			if(shootTimer <= 0f && phaseCount < 2) {
				controller.ShootSound();
				if(loopCount == 0) {
					bulletMgr.SetBullet(myTransform.position, bulletMgr.RotateToPoint(playerTransform.position, myTransform.position), 4f, 1f, 12);
					shootTimer = 0.05f;
				} else {
					for(int i = 0; i < 2; i++) {
						bulletMgr.SetBullet(myTransform.position, Random.Range(0, 360), Random.Range(1f, 3f), 1f, 13);
					}
					shootTimer = 0.25f;
				}
				loopCount++;
				if(loopCount > 10) {
					loopCount = 0;
					phaseCount += 1;
				}
			}
			// The target at y -6 lies past this line, so the ship is always removed before it
			// arrives.
			if(myTransform.position.y < -5.75f) {
				Destroy(gameObject);
			}
		}
	}
}
