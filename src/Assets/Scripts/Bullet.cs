/*
 * Drives one pooled projectile. SetBullet reactivates it and applies position, scale, rotation,
 * type and speed. Update then moves it along its local up axis, turns type 1 toward the closest
 * enemy, and deactivates it once it leaves the play area. The type picks the sprite, tag, physics
 * layer and collider shape. Hit and Clear stop the bullet by disabling its colliders, zeroing its
 * speed and setting an animator flag.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	
	public Sprite[] bulletSprite;
	public GameObject hitEffect;
	
	Transform myTransform;
	
	float currentSpeed;
	float speed;
	float rotation;
	
	/// <summary>
	/// Below 3 marks a player bullet, 3 and up an enemy bullet; it also indexes bulletSprite, so it
	/// must stay within that array's length.
	/// </summary>
	int type;
	
	BoxCollider2D boxCol;
	CircleCollider2D cirCol;
	SpriteRenderer rend;
	Animator anim;
	
	EnemyManager enemyMgr;
	
	void Awake(){
	
		myTransform = transform;
		
		boxCol = GetComponent<BoxCollider2D>();
		cirCol = GetComponent<CircleCollider2D>();
		rend = GetComponent<SpriteRenderer>();
		anim = GetComponent<Animator>();
		
		// Needs an object tagged GameController with an EnemyManager; type 1 bullets query it
		// every frame.
		enemyMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnemyManager>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
		//Move bullet
		myTransform.Translate(Vector3.up * speed * Time.deltaTime);
		
		//Bullet is out of bound
		if(myTransform.position.x < -5 || myTransform.position.x > 5 || myTransform.position.y < -6 || myTransform.position.y > 6){
			// Bounds are x in [-5, 5] and y in [-6, 6]; the object is only deactivated, so
			// SetBullet can turn it back on and reuse it.
			gameObject.SetActive(false);
		}
		
		//Tracking
		if(type == 1){
		
			Vector3 direction = enemyMgr.GetClosestEnemyPos(myTransform.position) - myTransform.position; //Calculate the direction from one point to another
			
			// Atan2 measures from +x while the bullet travels along local up, hence the 90 degree
			// offset; a target straight above gives 90 - 90 = 0.
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90; //Find the angle using the new direction
			
			Quaternion targetRot = Quaternion.AngleAxis(angle, Vector3.forward); //Convert the angle to a usable value for targetRot
			
			// Slerp by 5 * deltaTime turns only part of the way each frame, about 8% of the
			// remaining angle at 60 fps, so the bullet curves rather than snapping.
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, targetRot, 5 * Time.deltaTime);
			
		}
		
	}
	
	//Set bullet information
	public void SetBullet(Vector3 _position, float _rotation, float _speed, float _scale, int _type){
	
		gameObject.SetActive(true);
		// Hit and Clear leave one of these flags set, so both are reset whenever the bullet is
		// reused.
		anim.SetBool("isHit", false);
		anim.SetBool("isDisabled", false);
		
		myTransform.localPosition = _position;
		SetScale(_scale, _scale);
		SetRotation(_rotation);
		// SetBulletType must run before SetSpeed, because SetSpeed reads type to choose
		// currentSpeed.
		SetBulletType(_type);
		SetSpeed(_speed);
		
		rend.sprite = bulletSprite[_type];
	}
	
	#region Set Bullet Type
	public void SetBulletType(int index){
	
		type = index;
	
		// Types 0 to 2 carry the PlayerBullet tag that EnemyController's trigger checks for.
		gameObject.tag = ((type < 3) ? "PlayerBullet" : "EnemyBullet");
		gameObject.layer = ((type < 3) ? LayerMask.NameToLayer("PlayerBullet") : LayerMask.NameToLayer("EnemyBullet"));
		
		rend.sprite = bulletSprite[type];
			
		// Only types 0 to 3 and 12 have their own collider size; any other type gets the default
		// small box.
		switch(type){
			case 0: //Standard
				boxCol.enabled = true;
				cirCol.enabled = false;
				boxCol.size = new Vector2(0.2f, 0.5f);
				break;
				
			case 1: //Slowpoke
				boxCol.enabled = true;
				cirCol.enabled = false;
				boxCol.size = new Vector2(0.08f, 0.45f);
				currentSpeed = -2.0f;
				break;
				
			case 2: //Diamond
				boxCol.enabled = true;
				cirCol.enabled = false;
				boxCol.size = new Vector2(0.2f, 0.3f);
				break;
				
			case 3: //Orb
				// The orb is the only case that uses the circle collider; every other case
				// disables it so only one collider is live.
				boxCol.enabled = false;
				cirCol.enabled = true;
				cirCol.radius = 0.06f;
				break;
				
			case 12: //Laser
				boxCol.enabled = true;
				cirCol.enabled = false;
				boxCol.size = new Vector2(0.97f, 0.1f);
				break;
				
			default:
				boxCol.enabled = true;
				cirCol.enabled = false;
				boxCol.size = new Vector2(0.07f, 0.2f);
				break;
				
		}
	}
	#endregion
	
	//Deactivate this bullet
	public void Hit(){
	
		// Colliders go off first so no further triggers fire while the hit animation plays; unlike
		// Clear, this also spawns hitEffect.
		boxCol.enabled = false;
		cirCol.enabled = false;
		
		currentSpeed = speed = 0;
		Instantiate(hitEffect, myTransform.position, Quaternion.identity);
		anim.SetBool("isHit", true);
	}
	
	public void Clear(){
	
		boxCol.enabled = false;
		cirCol.enabled = false;
		
		currentSpeed = speed = 0;
		anim.SetBool("isDisabled", true);
		
	}
	
	public int GetBulletType(){
	
		return type;
	
	}
	
	public void SetSpeed(float amount){
		
		speed = amount;
		// For example, type 1 at speed 8 keeps speed 8, but currentSpeed ends at -1.5.
		currentSpeed = ((type < 3) ? amount : 0);
		currentSpeed = ((type == 1) ? -1.5f : currentSpeed);
		
	}
	
	public void AddSpeed(float amount){
	
		speed += amount;
		currentSpeed += amount;
		
	}
	
	public float GetSpeed(){
			
		return speed;
	
	}
	
	#region Rotation Setters
	public void SetRotation(float amount){
	
		myTransform.localEulerAngles = new Vector3(0, 0, amount);
	
	}
	
	public void AddRotation(float amount){
	
		myTransform.localEulerAngles = myTransform.localEulerAngles + new Vector3(0, 0, amount);
		
	}
	
	public float GetRotation(){
	
		// Unity reports localEulerAngles in 0 to 360, so a rotation set to -90 reads back as 270.
		return	myTransform.localEulerAngles.z;
	
	}
	#endregion
	
	#region Scale Setters
	public void SetScale(float w, float h){
	
		myTransform.localScale = new Vector3(w, h, 1.0f);
	
	}
	
	public void AddScale(float w, float h){
	
		myTransform.localScale = myTransform.localScale + new Vector3(w, h, 0.0f);
		
	}
	
	public Vector2 GetScale(){
	
		return myTransform.localScale;
		
	}
	
	public Vector2 GetPosition(){
	
		return myTransform.position;
	
	}
	#endregion
	
	/// <summary>
	/// Uses a right triangle with its corner at (pos_1.x, pos_2.y), where a is the vertical leg and
	/// b the horizontal one. For pos_1 (0,0) and pos_2 (1,-1), a = 1 and b = 1, giving 45 degrees.
	/// </summary>
	public float RotateToPoint(Vector3 pos_1, Vector3 pos_2){
		
		float x1 = pos_1.x;
		float x2, xd;
		
		float y1 = pos_1.y;
		float y2 = pos_2.y;
		
		x2 = pos_2.x;
		
		xd = pos_1.x;
		float yd = pos_2.y;
		
		float a = Mathf.Sqrt(Mathf.Pow(xd-x1,2)+Mathf.Pow(yd-y1,2));
		float b = Mathf.Sqrt(Mathf.Pow(xd-x2,2)+Mathf.Pow(yd-y2,2));
		float angle = Mathf.Atan(b/a);
		angle = angle*180;
		angle = angle/3.1415f;
		
		if(y1 < y2){
		
			// If pos_1 lies below pos_2, the angle is taken from the opposite vertical, so 45
			// becomes 135.
			angle = 180-angle;
		
		}
		
		if(x1 > x2){
		
			// When pos_1 lies right of pos_2, the sign flips, so results span -180 to 180.
			angle = angle*-1;
		
		}
	
		return angle;
	
	}
	
}
