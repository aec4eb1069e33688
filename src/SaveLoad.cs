/*
 * Persists game progress in PlayerPrefs and mirrors it into static VariableManager fields.
 * LoadAllData writes defaults when the "first_run" key is absent, then copies each stored value
 * into VariableManager; ResetAllData clears storage and reloads through that same path. The field
 * savers turn the mainField and arroundField block grids into JSON lists of string dictionaries,
 * which LoadFieldData parses back. Every progress save first calls UpdateScoreBeforeSave, so best
 * score and best level are recorded before current values change.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class SaveLoad : MonoBehaviour {

	public MainField mainField;
	public ArroundField arroundField;

	/*
	 * Reset and initializing all data
	 * */
	public void InitializeAllData() {
		
		PlayerPrefs.SetInt("first_run", 1);
		
		PlayerPrefs.SetString("music", "true");
		PlayerPrefs.SetInt("top_score", 0);
		PlayerPrefs.SetInt("best_score", 0);
		PlayerPrefs.SetInt("total_levels", 0);
		PlayerPrefs.SetInt("best_level", 0);
		
		PlayerPrefs.SetString("continue_game", "false");
		PlayerPrefs.SetInt("current_score", 0);
		PlayerPrefs.SetInt("current_level", 0);
	}
	
	public void ResetAllData() {
		PlayerPrefs.DeleteAll();
		LoadAllData();
	}
	/*
	 * End Reset and initializing all data
	 * */

	/*
	 * Save and load saving
	 * */
	public void SaveFieldData() {

		// Each entry holds the block position as "x:y" under "b", its colour under "c" and its
		// direction under "d"; for example, the block at x 2, y 5 gives b = "2:5".
		List<Dictionary<string, string>> listData = new List<Dictionary<string, string>>();
		
		for(int x = 0; x < mainField.width; x++) {
			for(int y = 0; y < mainField.height; y++) {

				Block block = mainField.blocks[x, y];
				Dictionary<string, string> blockData = new Dictionary<string, string>();
				blockData.Add("b", x + ":" + y);
				blockData.Add("c", block.colorize.ToString());
				blockData.Add("d", block.direction.ToString());
				listData.Add(blockData);
			}
		}
		PlayerPrefs.SetString("field_data", Json.Serialize(listData));
	}
	public void SaveArroundFieldData() {

		List<Dictionary<string, string>> listData = new List<Dictionary<string, string>>();

		// Walks a grid of 12 by mainField.width blocks of arroundField, using the same keys as the
		// main field data.
		for(int x = 0; x < 12; x++) {
			for(int y = 0; y < mainField.width; y++) {

				Block block = arroundField.blocks[x, y];
				Dictionary<string, string> blockData = new Dictionary<string, string>();
				blockData.Add("b", x + ":" + y);
				blockData.Add("c", block.colorize.ToString());
				blockData.Add("d", block.direction.ToString());
				listData.Add(blockData);
			}
		}
		PlayerPrefs.SetString("arround_data", Json.Serialize(listData));
	}
	public void SaveAllFielddData() {
		
		UpdateScoreBeforeSave();
		
		// Setting continue_game to "true" marks that a saved board is available to resume.
		PlayerPrefs.SetString("continue_game", "true");
		PlayerPrefs.SetInt("current_score", VariableManager.currentScore);
		SaveFieldData();
		SaveArroundFieldData();
	}
	public void LoadAllData() {
		
		if(!PlayerPrefs.HasKey("first_run")) {
			InitializeAllData();
		}	
		
		VariableManager.firstRun = PlayerPrefs.GetInt("first_run");
		
		// bool.Parse needs the stored strings to be exactly "true" or "false", which
		// InitializeAllData writes.
		VariableManager.music = bool.Parse(PlayerPrefs.GetString("music"));
		VariableManager.topScore = PlayerPrefs.GetInt("top_score");
		VariableManager.bestScore = PlayerPrefs.GetInt("best_score");
		VariableManager.totalLevel = PlayerPrefs.GetInt("total_levels");
		VariableManager.bestLevel = PlayerPrefs.GetInt("best_level");
		
		VariableManager.continueGame = bool.Parse(PlayerPrefs.GetString("continue_game"));
		VariableManager.currentScore = PlayerPrefs.GetInt("current_score");
		VariableManager.currentLevel = PlayerPrefs.GetInt("current_level");
	}
	public List<object> LoadFieldData(string playerPrefsKey) {
		// Each element comes back as a parsed JSON object whose values are the strings the savers
		// wrote.
		return (List<object>)Json.Deserialize(PlayerPrefs.GetString(playerPrefsKey));
	}

	// When starting the new game - saving score from owned data, saving all data and reset parameters
	public void SaveNewGame() {
		
		// The finished game's score and level are added to the running totals; for example, a top
		// score of 500 plus a current score of 120 gives 620. Current values are then zeroed both
		// in storage and in memory.
		UpdateScoreBeforeSave();
		
		// Overall Score
		VariableManager.topScore += VariableManager.currentScore;
		PlayerPrefs.SetInt("top_score", VariableManager.topScore);
		
		// Overall Level
		VariableManager.totalLevel += VariableManager.currentLevel;
		PlayerPrefs.SetInt("total_levels", VariableManager.totalLevel);
		
		// New game -> Continue false!
		PlayerPrefs.SetString("continue_game", "false");
		
		PlayerPrefs.SetInt("current_score", 0);
		PlayerPrefs.SetInt("current_level", 0);
		// End Save all
		
		VariableManager.continueGame = false;
		VariableManager.currentScore = 0;
		VariableManager.currentLevel = 0;
	}

	// The next level after completing the field
	public void SaveNextLevel() {
		
		UpdateScoreBeforeSave();
		
		// Only score and level are stored here, not the board, so continue_game is cleared.
		PlayerPrefs.SetString("continue_game", "false");
		
		// Saving Overall Data
		PlayerPrefs.SetInt("current_score", VariableManager.currentScore);
		PlayerPrefs.SetInt("current_level", VariableManager.currentLevel);
	}

	public void UpdateScoreBeforeSave() {
		
		// The comparison is strictly greater, so a tie leaves the stored best unchanged.
		if(VariableManager.currentScore > VariableManager.bestScore) {
			
			VariableManager.bestScore = VariableManager.currentScore;
			PlayerPrefs.SetInt("best_score", VariableManager.bestScore);
		}
		if(VariableManager.currentLevel > VariableManager.bestLevel) {
			
			VariableManager.bestLevel = VariableManager.currentLevel;
			PlayerPrefs.SetInt("best_level", VariableManager.bestLevel);
		}
	}
	/*
	 * End Save and load saving
	 * */

}
