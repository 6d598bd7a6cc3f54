/*
 * Drives a carrier enemy that spawns four small ships as children and climbs the screen. It fires
 * 10-volley bursts and releases the children three seconds after its first burst ends, or as soon
 * as its controller is dead or disabled. Start sets 50 health and 7 or 8 parts. The carrier
 * destroys itself above y 7.5.
 */
using UnityEngine;

public class L2Carrier : MonoBehaviour {
	private Transform myTransform;
	private BulletManager bulletMgr;
	private EnemyController controller;
	private GameObject[] myShip;

	private Vector2 movePos;
	private int loopCount;
	private float shootTimer;
	private bool detachedChildren, spawnedOnLeft;

	public GameObject smallShipObject;

	// Use this for initialization
	void Awake () {
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();
		controller = this.GetComponent<EnemyController> ();
		myTransform = this.transform;
	}
	
	// Use this for initialization
	void Start () {
		loopCount = 0;
		shootTimer = Random.Range (3f, 5f);
		myShip = new GameObject[4];
		myShip [0] = Instantiate (smallShipObject, myTransform.position + new Vector3 (-0.7f, -0.21f, 0f), Quaternion.identity);
		myShip [1] = Instantiate (smallShipObject, myTransform.position + new Vector3 (0.7f, -0.21f, 0f), Quaternion.identity);
		myShip [2] = Instantiate (smallShipObject, myTransform.position + new Vector3 (-0.7f, 0.44f, 0f), Quaternion.identity);
		myShip [3] = Instantiate (smallShipObject, myTransform.position + new Vector3 (0.7f, 0.44f, 0f), Quaternion.identity);

		for (int i = 0; i < 4; i++) {
			myShip [i].transform.SetParent (myTransform);
			// Sorting orders 1 to 4 fix the draw order of the four overlapping ships.
			myShip [i].GetComponent<SpriteRenderer> ().sortingOrder = 1 + i;
		}
		controller.SetTotalHealth (50);
		controller.SetCurrentHealth (50);
		controller.SetPartsToDrop (Random.Range (7, 9));
		detachedChildren = false;
		spawnedOnLeft = myTransform.position.x < 0f ? true : false;
		// The target starts on the opposite side at y -7, then rises 0.75 units per second while
		// the carrier follows at 0.5, so the carrier drifts across and up.
		movePos = new Vector2 (spawnedOnLeft == true ? 6f : -6f, -7f);
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			// Movement
			myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 0.5f * Time.deltaTime);
			myTransform.localEulerAngles = new Vector3 (0f, 0f, bulletMgr.RotateToPoint (movePos, myTransform.position) + 90);
			movePos += new Vector2 (0f, 0.75f * Time.deltaTime);

			// Trigger ship sub parts to pop out
			if (shootTimer < -3f && detachedChildren == false) {
				myTransform.DetachChildren ();
				for (int i = 0; i < 4; i++) {
					if (myShip [i] != null) {
						myShip [i].GetComponent<L2SmallShip> ().SetPhase (0);
					}
				}
				detachedChildren = true;
			}

			// Bullet loop
			shootTimer -= Time.deltaTime;
			if (shootTimer <= 0f && loopCount < 10) {
				controller.ShootSound ();
				for (int i = 0; i < 5; i++) {
					// A volley is 5 bullets 72 apart, with a base that turns by 1 per volley and a
					// speed from 2 (volley 0) to 4.25 (volley 9).
					bulletMgr.SetBullet (myTransform.position, loopCount + (i * 72f), 2f + loopCount * 0.25f, 1f, 4);
				}
				loopCount++;
				shootTimer = 0.05f;
			}
			// Resetting the counter while the timer is still below -3 makes the next frame fire at
			// once. Each cycle is therefore about 0.5 seconds of firing and a pause of just over 3
			// seconds.
			if (shootTimer < -3f) {
				loopCount = 0;
			}

			if (myTransform.position.y > 7.5f) {
				Destroy (this.gameObject);
			}
		} else {
			// This runs once when the controller stops being alive or enabled, so the small ships
			// carry on without their carrier.
			if (detachedChildren == false) {
				myTransform.DetachChildren ();
				for (int i = 0; i < 4; i++) {
					if (myShip [i] != null) {
						myShip [i].GetComponent<L2SmallShip> ().SetPhase (0);
					}
				}
				detachedChildren = true;
			}
		}
	}
}
