/*
 * Sends an enemy across the screen at y 0, facing its path, firing aimed bursts at the player
 * until it is destroyed 7 s after Start.
 */
using UnityEngine;

public class L4RushShip : MonoBehaviour {

	private Transform myTransform;
	private Transform playerTransform;

	private EnemyController controller;
	private Vector2 movePos;
	private BulletManager bulletMgr;

	private float shootTimer;

	private int loopCount;

	private bool moveLeft;

	private void Awake() {
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

		controller = GetComponent<EnemyController>();
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start() {
		controller.SetCurrentHealth(50);
		controller.SetTotalHealth(50);
		controller.SetPartsToDrop(Random.Range(4, 6));

		shootTimer = 1.0f;

		// Starting left of x 0 sends it to x 10, otherwise to x -10.
		movePos = new Vector2(myTransform.position.x < 0.0f ? 10 : -10, 0.0f);

		Destroy(gameObject, 7.0f);
	}

	private void Update() {
		if (controller.GetAlive() && controller.enabled) {
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, 2.0f * Time.deltaTime);

			myTransform.localEulerAngles = new Vector3(0.0f, 0.0f, bulletMgr.RotateToPoint(movePos, myTransform.position));

			shootTimer -= Time.deltaTime;

			if (shootTimer <= 0.0f) {
				controller.ShootSound();
				bulletMgr.SetBullet(myTransform.position, bulletMgr.RotateToPoint(playerTransform.position, myTransform.position), 5.0f, 1.0f, 3);

				loopCount++;

				// loopCount counts shots from 1 to 10. The first nine are followed by 0.05 s gaps
				// and the tenth by a 0.5 s pause and a reset, giving bursts of ten bullets.
				shootTimer = (loopCount < 10) ? 0.05f : 0.5f;
					
				if (loopCount >= 10) {
					loopCount = 0;
				}
			}
		}
	}
}
