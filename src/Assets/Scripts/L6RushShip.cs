/*
 * A fast enemy that crosses the screen horizontally and fires bursts of aimed five-way spreads on
 * a 0.1-second tick, with loopCount cycling between firing and silent ticks.
 */
using UnityEngine;

public class L6RushShip : MonoBehaviour
{
    private EnemyController controller;
    private Transform myTransform, playerTransform;
    private BulletManager bulletMgr;
    private Vector2 movePos;
    private float shootTimer;
    private int loopCount;
    private bool moveLeft;

    private void Awake()
    {
        controller = GetComponent<EnemyController>();
        myTransform = transform;
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
    }

    void Start()
    {
        controller.SetTotalHealth(10);
        controller.SetCurrentHealth(10);
        controller.SetPartsToDrop(Random.Range(5, 9));
        shootTimer = 0f;
        loopCount = 0;
        // Ships spawned at x >= 0 travel left to x = -8.5 and the others right to 8.5, at their
        // spawn height; the heading is set once because the path is straight.
        moveLeft = myTransform.position.x < 0f ? false : true;
        movePos = new Vector2(moveLeft ? -8.5f : 8.5f, myTransform.position.y);
        myTransform.localEulerAngles = new Vector3(0, 0, bulletMgr.RotateToPoint(movePos, myTransform.position));
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.GetAlive() && controller.enabled)
        {
            myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, 5 * Time.deltaTime);
            shootTimer -= Time.deltaTime;

            if (shootTimer <= 0f)
            {
                controller.ShootSound();

                // Each volley is five type 3 bullets 72 degrees apart with one aimed at the
                // player, each jittered by up to 5 degrees.
                if (loopCount < 20)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        bulletMgr.SetBullet(myTransform.position, bulletMgr.RotateToPoint(playerTransform.position, myTransform.position) + (i * 72f) + Random.Range(-5f, 5f), 5f, 1f, 3);
                    }
                }

                // Traced from 0: volleys fire at loopCount 0 to 19 and ticks 20 to 36 are silent;
                // at 36 the count resets to 0 and is bumped to 1, so later cycles fire 19 volleys
                // and then pause 17 ticks, about 1.9 seconds on and 1.7 seconds off.
                if (loopCount > 35)
                {
                    loopCount = 0;
                }

                loopCount++;
                shootTimer = 0.1f;
            }
        }
    }
}
