using UnityEngine;

public class SoundManager : MonoBehaviour {
	
	public AudioSource soundSource;
	public AudioSource musicSource;
	
	public AudioClip[] soundClip; //0 open, 1 close, 2 player shot, 3 enemy shot, 4 boss enters
	public AudioClip[] musicClip; //0 stage, 1 boss
	
	public void PlaySound(int index){
	
		soundSource.PlayOneShot(soundClip[index]);
	
	}
	
	public void PlayMusic(int index){
	
		musicSource.clip = musicClip[index];
		musicSource.loop = true;
		musicSource.Play();
	
	}
	
}
