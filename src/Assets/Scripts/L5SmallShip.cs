/*
 * Drives a small level-5 enemy that crosses the screen horizontally toward the opposite side at a
 * height of 4–5, facing its heading. It fires one slow ring, then aimed shots, for 15 volleys in
 * total. It destroys itself once |x| reaches 6.
 */
using UnityEngine;

public class L5SmallShip : MonoBehaviour {

	private EnemyController controller;
	private Transform myTransform;
	private Transform playerTransform;
	private BulletManager bulletMgr;
	private Vector2 movePos;
	private float shootTimer, moveSpeed;
	private int loopCount;
	private void Awake () {
		controller = GetComponent<EnemyController>();
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start () {
		controller.SetTotalHealth(25);
		controller.SetCurrentHealth(25);
		// The integer range excludes 6, so 4 or 5 parts.
		controller.SetPartsToDrop(Random.Range(4, 6));
		shootTimer = Random.Range(0.5f, 1.5f);
		moveSpeed = Random.Range(2.75f, 3.75f);
		loopCount = 0;
		// Starting left of centre sends it to x 6.5, otherwise to x -6.5. Both lie past the ±6
		// removal line.
		movePos = new Vector2(myTransform.position.x < 0f ? 6.5f : -6.5f, Random.Range(4f, 5f));
	}

	private void Update () {
		if(controller.GetAlive() && controller.enabled) {
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, moveSpeed * Time.deltaTime);
			myTransform.localEulerAngles = new Vector3(0f, 0f, bulletMgr.RotateToPoint(movePos, myTransform.position));
			shootTimer -= Time.deltaTime;
			if(shootTimer <= 0f && loopCount < 15) {
				controller.ShootSound();
				if(loopCount == 0) {
					for(int i = 0; i < 20; i++) {
						// 20 bullets × 18° make a full ring. Adding Time.time, read as degrees,
						// shifts the ring's starting angle from ship to ship.
						bulletMgr.SetBullet(myTransform.position, Time.time + (i * 18f), 0.5f, 1f, 10);
					}
					shootTimer = 0.05f;
				} else if(loopCount > 0 && loopCount < 15) {
					// Volleys 1–14 each send one type-7 bullet at the player, 0.05 s apart.
					bulletMgr.SetBullet(myTransform.position, bulletMgr.RotateToPoint(playerTransform.position, myTransform.position), 3f, 1f, 7);
					shootTimer = 0.05f;
				}
				loopCount++;
			}
			if(myTransform.position.x >= 6f || myTransform.position.x <= -6f) {
				Destroy(gameObject);
			}
		}
	}
}
