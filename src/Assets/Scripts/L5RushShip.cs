/*
 * Drives a level-5 rush enemy that dives straight down at a random speed of 3–6 units/s. Every
 * 0.1–0.5 s it fires a pair of type-13 bullets, and it destroys itself at or below y -5.75.
 */
using UnityEngine;

public class L5RushShip : MonoBehaviour {

	private EnemyController controller;
	private Transform myTransform;
	private BulletManager bulletMgr;
	private Vector2 movePos;
	private float shootTimer, moveSpeed;
	private int loopCount;
	private void Awake () {
		controller = GetComponent<EnemyController>();
		myTransform = transform;
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start () {
		controller.SetTotalHealth(25);
		controller.SetCurrentHealth(25);
		controller.SetPartsToDrop(10);
		shootTimer = Random.Range(0.1f, 0.5f);
		loopCount = 0;
		// The target of -6.5 lies past the -5.75 removal line, so the ship never stops before
		// being destroyed.
		movePos = new Vector2(myTransform.position.x, -6.5f);
		moveSpeed = Random.Range(3f, 6f);
	}

	private void Update () {
		if(controller.GetAlive() && controller.enabled) {
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, moveSpeed * Time.deltaTime);
			shootTimer -= Time.deltaTime;
			if(shootTimer <= 0f) {
				controller.ShootSound();
				for(int i = 0; i < 2; i++) {
					// Two bullets at -45° and 45°, forming a V.
					bulletMgr.SetBullet(myTransform.position, -45f + (i * 90f), 5f, 1f, 13);
				}
				loopCount++;
				shootTimer = Random.Range(0.1f, 0.5f);
			}
			if(myTransform.position.y <= -5.75f) {
				Destroy(gameObject);
			}
		}
	}
}
