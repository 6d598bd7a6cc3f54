/*
 * Moves a small enemy between random points and fires rings of bullets, but only when the loaded
 * scene index is 4. Start sets 3 health and 1 or 2 parts. Update runs while the controller is
 * alive and enabled: it eases toward a target and picks a new one once within 1 unit.
 */
using UnityEngine;

public class L1SmallShip : MonoBehaviour {

	private Transform myTransform;
	private EnemyController controller;
	private BulletManager bulletMgr;

	private float distance, shootTimer;
	private Vector2 targetPos;
	private int currentLevel;

	void Awake () {
		myTransform = this.transform;
		controller = this.GetComponent<EnemyController> ();
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();

	}

	// Use this for initialization
	void Start () {
		controller.SetTotalHealth (3);
		controller.SetCurrentHealth (3);
		controller.SetPartsToDrop (Random.Range (1, 3));
		myTransform.localEulerAngles = new Vector3 (0f, 0f, -90f);

		// The y uses the integer Random.Range overload, so it is a whole number from -5 to 4.
		targetPos = new Vector2 (Random.Range (-5f, 5f), Random.Range (-5, 5));
		currentLevel = Application.loadedLevel;
		shootTimer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			// Movement
			distance = Vector2.Distance (myTransform.position, targetPos);
			myTransform.localEulerAngles = new Vector3 (0f, 0f, bulletMgr.RotateToPoint (targetPos, myTransform.position) + 90f);
			if (distance > 1f) {
				// A Lerp factor of 0.25 * deltaTime closes only a small share of the gap each
				// frame (about 0.4% at 60 fps), so the ship slows as it nears the target.
				myTransform.position = Vector2.Lerp(myTransform.position, targetPos, 0.25f * Time.deltaTime);
			} else {
				targetPos = new Vector2 (Random.Range (-5f, 5f), Random.Range (-5, 5));
			}

			// Bullet
			if (currentLevel == 4) {
				shootTimer -= Time.deltaTime;
				if (shootTimer <= 0f) {
					controller.ShootSound ();
					// shootTimer starts at 0, so the first ring fires on the first frame. Each
					// ring is 12 bullets whose second argument steps 0, 30, and so on up to 330.
					for (int i = 0; i < 12; i++) {
						bulletMgr.SetBullet (myTransform.position, i * 30f, 1f, 1f, 3);
					}
					shootTimer = Random.Range (3f, 5f);
				}
			}
		}
	}
}
