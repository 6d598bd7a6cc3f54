/*
 * Shows the control help for 10 seconds once the component starts, then empties the text and
 * disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour {
	
	Text tutorialText;
	float timer;
	
	void Awake(){
	
		tutorialText = GetComponent<Text>();
	
	}
	
	//Show the controls once enabled
	void Start(){
	
		timer = 10.0f;
		tutorialText.text = "Arrows: move\nHold Shoot: fire\nEscape: pause";
	
	}
	
	void Update(){
	
		timer -= Time.deltaTime;
		
		if(timer <= 0){
		
			tutorialText.text = string.Empty;
			enabled = false;
		
		}
	
	}
	
}
