/*
 * Drives a medium enemy that dives from its spawn point and bends sideways while firing. Start
 * gives the EnemyController 6 health and 4 or 5 parts, since the int Random.Range excludes 6. Each
 * frame, only while that controller is alive and enabled, the ship chases a drifting target, fires
 * one bullet every 2 to 4 seconds, and removes itself after 8 seconds.
 */
using UnityEngine;

public class L1MedShip : MonoBehaviour {

	private Transform myTransform;
	private BulletManager bulletMgr;
	private EnemyController controller;

	private float shootTimer, lifeTimer;
	private Vector2 movePos;
	private bool spawnedOnLeft;

	// Use this for initialization
	void Awake () {
		myTransform = this.transform;
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();
		controller = this.GetComponent<EnemyController> ();
	}

	// Use this for initialization
	void Start () {
		shootTimer = Random.Range (2f, 4f);
		controller.SetTotalHealth (6);
		controller.SetCurrentHealth (6);
		controller.SetPartsToDrop (Random.Range (4, 6));
		myTransform.localEulerAngles = new Vector3 (0f, 0f, -90f);
		movePos = myTransform.position;
		movePos = new Vector3 (movePos.x, -8f);
		spawnedOnLeft = myTransform.position.x < 0f ? true : false;
		lifeTimer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			lifeTimer += Time.deltaTime;
			if (lifeTimer > 8f) {
				// Destroy takes effect at the end of the frame, so the movement and shooting below
				// still run this frame.
				Destroy (this.gameObject);
			}

			// Movement
			myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 2f * Time.deltaTime);
			myTransform.localEulerAngles = new Vector3 (0f, 0f, bulletMgr.RotateToPoint (movePos, myTransform.position) - 270f);
			movePos += new Vector2 (spawnedOnLeft == true ? 3.5f * Time.deltaTime : -3.5f * Time.deltaTime, 0f);

			// Bullet
			shootTimer -= Time.deltaTime;
			if (shootTimer <= 0) {
				controller.ShootSound ();
				bulletMgr.SetBullet (myTransform.position, Random.Range (0, 360), 4f, 1f, 4);
				shootTimer = Random.Range (2f, 4f);
			}
		}
	}
}
