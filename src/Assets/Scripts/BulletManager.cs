/*
 * Keeps a pool of 2000 bullets made once from bulletObject and reuses inactive ones instead of
 * creating new objects. Types below 3 belong to the player and types 3 and up to enemies, so
 * ClearScreen clears only enemy bullets.
 */
using UnityEngine;

public class BulletManager : MonoBehaviour {
	
	public GameObject bulletObject;
	
	Bullet[] bullets = new Bullet[2000];
	
	void Awake(){
	
		//Fill the pool with inactive bullets
		for(int i = 0; i < bullets.Length; i++){
		
			bullets[i] = Instantiate(bulletObject).GetComponent<Bullet>();
			bullets[i].gameObject.SetActive(false);
		
		}
	
	}
	
	//Set the first inactive bullet
	public void SetBullet(Vector3 _position, float _rotation, float _speed, float _scale, int _type){
	
		// When all 2000 bullets are active, the request fires nothing.
		for(int i = 0; i < bullets.Length; i++){
		
			if(!bullets[i].gameObject.activeSelf){
			
				bullets[i].SetBullet(_position, _rotation, _speed, _scale, _type);
				return;
			
			}
		
		}
	
	}
	
	public Bullet GetBullet(int index){
	
		return bullets[index];
	
	}
	
	//Clear every enemy bullet on screen
	public void ClearScreen(){
	
		for(int i = 0; i < bullets.Length; i++){
		
			if(bullets[i].gameObject.activeSelf && bullets[i].GetBulletType() >= 3){
			
				bullets[i].Clear();
			
			}
		
		}
	
	}
	
	public void PauseBullets(bool isPaused){
	
		for(int i = 0; i < bullets.Length; i++){
		
			bullets[i].enabled = !isPaused;
		
		}
	
	}
	
	public float RotateToPoint(Vector3 pos_1, Vector3 pos_2){
	
		// Delegates to bullet 0, so the pool must already be filled.
		return bullets[0].RotateToPoint(pos_1, pos_2);
	
	}
	
}
