/*
 * Holds the dialogue box, HUD and pilot-choice box, flips each one's visibility, and sets the
 * dialogue text and the speakers' portraits and highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualNovelSystem : MonoBehaviour {
	
	public GameObject dialogueBox;
	public GameObject gameHUD;
	public GameObject pilotBox;
	
	public Text dialogueText;
	
	public Image[] characterImage; //0 pilot, 1 the other side
	public Sprite[] pilotSprite;
	public Sprite[] symbiotSprite;
	
	/// <summary>
	/// This flag is only stored here and read back through GetInDialogue.
	/// </summary>
	bool inDialogue;
	
	public void SetInDialogue(bool _inDialogue){
	
		inDialogue = _inDialogue;
	
	}
	
	public bool GetInDialogue(){
	
		return inDialogue;
	
	}
	
	#region Toggles
	public void ToggleUI(){
	
		dialogueBox.SetActive(!dialogueBox.activeSelf);
	
	}
	
	public void ToggleGUI(){
	
		gameHUD.SetActive(!gameHUD.activeSelf);
	
	}
	
	public void TogglePilotBox(){
	
		pilotBox.SetActive(!pilotBox.activeSelf);
	
	}
	#endregion
	
	public void ChangeText(string text){
	
		dialogueText.text = text;
	
	}
	
	//Light the speaker, dim the other
	public void ChangeSpriteFocus(int character){
	
		for(int i = 0; i < characterImage.Length; i++){
		
			// ChangeSpriteFocus(1) makes image 0 gray and image 1 white, and an index outside the
			// array dims both.
			characterImage[i].color = (i == character) ? Color.white : Color.gray;
		
		}
	
	}
	
	public void ChangeSprite(int character, int index){
	
		// Character 0 takes from pilotSprite and any other character from symbiotSprite, at the
		// given index.
		characterImage[character].sprite = (character == 0) ? pilotSprite[index] : symbiotSprite[index];
	
	}
	
}
