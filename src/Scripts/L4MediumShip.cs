/*
 * Moves a medium enemy down and sideways toward a target that slides along y -6. Every 1.5 s it
 * fires a turning three-way spread whose bullets later slow down and split into random shots.
 */
using UnityEngine;

public class L4MediumShip : MonoBehaviour {

	private Transform myTransform;
	private EnemyController controller;
	private Vector2 movePos;
	private BulletManager bulletMgr;

	private float shootTimer;
	private float rotateValue;

	private bool moveLeft;

	private void Awake() {
		myTransform = transform;
		controller = GetComponent<EnemyController>();
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start() {
		controller.SetCurrentHealth(40);
		controller.SetTotalHealth(40);
		controller.SetPartsToDrop(Random.Range(2, 4));

		shootTimer = Random.Range(1.0f, 2.0f);
		rotateValue = 0.0f;

		movePos = new Vector2(myTransform.position.x, -6.0f);

		moveLeft = (Random.Range(0, 2) == 0) ? false : true;
	}

	private void Update() {
		if (controller.GetAlive() && controller.enabled) {
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, Time.deltaTime);

			// The target slides one unit per second sideways while the ship follows at one unit
			// per second, so the ship's path slants.
			movePos.x += moveLeft ? -Time.deltaTime : Time.deltaTime;

			myTransform.localEulerAngles = new Vector3(0.0f, 0.0f, bulletMgr.RotateToPoint(movePos, myTransform.position));

			shootTimer -= Time.deltaTime;

			if (shootTimer <= 0) {
				controller.ShootSound();

				// Three bullets 120 degrees apart start 0.5 from the ship, and rotateValue turns
				// the trio 5 degrees per volley.
				for (int i = 0; i < 3; i++) {
					bulletMgr.SetBullet(new Vector2(0.5f * Mathf.Cos(Mathf.Deg2Rad * (rotateValue + i * 120.0f)) + myTransform.position.x, 0.5f * Mathf.Sin(Mathf.Deg2Rad * (rotateValue + i * 120.0f)) + myTransform.position.y), rotateValue + (i * 120.0f), 4.0f, 1.0f, 4);
				}

				rotateValue += 5.0f;

				shootTimer = 1.5f;
			}

			// Every active type-4 bullet in slots 0–1999 loses 0.85 speed per second whoever fired
			// it, and each living medium ship applies this again. Alone, a speed-4 bullet stops
			// after about 4.7 s and becomes a type-11 bullet at a random whole angle.
			for (int i = 0; i < 2000; i++) {
				Bullet currBullet = bulletMgr.GetBullet(i);

				if (currBullet.gameObject.activeSelf && currBullet.GetBulletType() == 4) {
					currBullet.AddSpeed(-0.85f * Time.deltaTime);

					if (currBullet.GetSpeed() <= 0.0f) {
						bulletMgr.SetBullet(currBullet.GetPosition(), Random.Range(0, 360), 2.0f, 1.0f, 11);

						currBullet.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
