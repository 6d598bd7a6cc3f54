/*
 * Builds the high-score table shown in this Text component. On first run it seeds 15 default
 * entries and sets a "RanBefore" flag. It then parses the "name:score" strings stored in hs1 to
 * hs15, inserts any pending "temp_hs" entry at its rank, and displays and saves the top 15.
 * Finally it deletes temp_hs, so a pending score is merged only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scoreboard : MonoBehaviour {
	private Text scoreText;

	void Awake () {
		scoreText = GetComponent<Text>();

		if(!PlayerPrefs.HasKey("RanBefore")) {
			PlayerPrefs.SetString("hs1", "Nova Pilot:30000000");
			PlayerPrefs.SetString("hs2", "Rhea Solano Vint:27000000");
			PlayerPrefs.SetString("hs3", "Tom Quill:25000000");
			PlayerPrefs.SetString("hs4", "ZephyrWing:22000000");
			PlayerPrefs.SetString("hs5", "Lena Marsh:20000000");
			PlayerPrefs.SetString("hs6", "Oskar Brem:18000000");
			PlayerPrefs.SetString("hs7", "Ivy Cole:16000000");
			PlayerPrefs.SetString("hs8", "Dara Finn Oaks:14000000");
			PlayerPrefs.SetString("hs9", "CosmicBadger:12000000");
			PlayerPrefs.SetString("hs10", "Sam \"Blitz\" Harlow:10000000");
			PlayerPrefs.SetString("hs11", "Mira Vale:9000000");
			PlayerPrefs.SetString("hs12", "PixelMoth:8000000");
			PlayerPrefs.SetString("hs13", "Owen T. Pike:7000000");
			PlayerPrefs.SetString("hs14", "Rita J. Lowe:6000000");
			PlayerPrefs.SetString("hs15", "Quasar:5000000");
			PlayerPrefs.SetInt("RanBefore", 1);
		}
		
		// Index 15 holds the pending entry; slots 0-14 are the saved table.
		string[] highscore = new string[16];
		string[] p_score = new string[17];
		string[] p_name = new string[17];
		long[] numbers = new long[17];
		
		highscore[0] = PlayerPrefs.GetString("hs1");
		highscore[1] = PlayerPrefs.GetString("hs2");
		highscore[2] = PlayerPrefs.GetString("hs3");
		highscore[3] = PlayerPrefs.GetString("hs4");
		highscore[4] = PlayerPrefs.GetString("hs5");
		highscore[5] = PlayerPrefs.GetString("hs6");
		highscore[6] = PlayerPrefs.GetString("hs7");
		highscore[7] = PlayerPrefs.GetString("hs8");
		highscore[8] = PlayerPrefs.GetString("hs9");
		highscore[9] = PlayerPrefs.GetString("hs10");
		highscore[10] = PlayerPrefs.GetString("hs11");
		highscore[11] = PlayerPrefs.GetString("hs12");
		highscore[12] = PlayerPrefs.GetString("hs13");
		highscore[13] = PlayerPrefs.GetString("hs14");
		highscore[14] = PlayerPrefs.GetString("hs15");
		
		if(PlayerPrefs.HasKey("temp_hs")) {
			highscore[15] = PlayerPrefs.GetString("temp_hs");
		} //end if
		else {	
			highscore[15] = "NA:0";
		} //end else

		// Characters before the first ':' build the name and everything after it builds the score,
		// so "Ace:1200" yields "Ace" and "1200". Appending to a null array slot starts from an
		// empty string.
		for(int n = 0; n < 15; n++) {
			bool flip = false;
			
			for(int i = 0; i < highscore[n].Length; i++) {
				string letter = highscore[n][i].ToString();
				
				if(flip) {
					p_score[n] = p_score[n] + letter;
				}
				
				if(!flip && letter != ":") {
					p_name[n] = p_name[n] + letter;
				}
					
				if(letter == ":") {
					flip = true;
				}
			}
			
			numbers[n] = int.Parse (p_score[n]);
		}
		
		// The pending entry is parsed as long, while saved entries above are parsed as int.
		if(PlayerPrefs.HasKey("temp_hs")) {
			bool flip2 = false;
			
			for(int i = 0; i < highscore[15].Length; i++) {
				string temp = highscore[15][i].ToString();
				
				if(flip2) {
					p_score[15] = p_score[15] + temp;
				}
				
				if(!flip2 && temp != ":") {
					p_name[15] = p_name[15] + temp;
				}
				
				if(temp == ":") {
					flip2 = true;
				}
			}
			
			numbers[15] = long.Parse (p_score[15]);
		}
		
		if(PlayerPrefs.HasKey("temp_hs")) {
			for(int j = 0; j < 15; j++) {
				string p_nameHK = p_name[15];
				long p_scoreHK = numbers[15];
				// The comparison is strict, so a score equal to an existing one ranks below it.
				// Entries j to 14 shift down one slot, the old 15th entry is pushed out of the
				// shown range, and setting j to 15 ends the search after one insertion. For
				// example, saved 300, 200, 100 with a pending 250 inserts at index 1.
				if(p_scoreHK > numbers[j]) {
					for(int i = 14; i >= j; i--) {
						numbers[i+1] = numbers[i];
						p_name[i+1] = p_name[i];
					}
					
					numbers[j] = p_scoreHK;
					p_name[j] = p_nameHK;
					j = 15;
				}
			}
		}
	
		for(int i = 0; i < 15; i++) {
			// The += appends to whatever text the component already held.
			scoreText.text += (i+1) + ". " + p_name[i] + " ......... " + numbers[i] + "\n";
		}
		
		// Writing the merged table back makes an inserted score persist for later visits.
		PlayerPrefs.SetString("hs1", p_name[0] + ":" + numbers[0]);
		PlayerPrefs.SetString("hs2", p_name[1] + ":" + numbers[1]);
		PlayerPrefs.SetString("hs3", p_name[2] + ":" + numbers[2]);
		PlayerPrefs.SetString("hs4", p_name[3] + ":" + numbers[3]);
		PlayerPrefs.SetString("hs5", p_name[4] + ":" + numbers[4]);
		PlayerPrefs.SetString("hs6", p_name[5] + ":" + numbers[5]);
		PlayerPrefs.SetString("hs7", p_name[6] + ":" + numbers[6]);
		PlayerPrefs.SetString("hs8", p_name[7] + ":" + numbers[7]);
		PlayerPrefs.SetString("hs9", p_name[8] + ":" + numbers[8]);
		PlayerPrefs.SetString("hs10", p_name[9] + ":" + numbers[9]);
		PlayerPrefs.SetString("hs11", p_name[10] + ":" + numbers[10]);
		PlayerPrefs.SetString("hs12", p_name[11] + ":" + numbers[11]);
		PlayerPrefs.SetString("hs13", p_name[12] + ":" + numbers[12]);
		PlayerPrefs.SetString("hs14", p_name[13] + ":" + numbers[13]);
		PlayerPrefs.SetString("hs15", p_name[14] + ":" + numbers[14]);
		PlayerPrefs.DeleteKey("temp_hs");
	}
}
