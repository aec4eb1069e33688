/*
 * Starts each Game scene from VariableManager's values, making new fields or loading saved ones,
 * and judges the field once its blocks have stopped. SearchBlocksOnEdgeField ends the game, moves
 * to the next level or saves the fields, each through SaveLoad. AddScore keeps currentScore and
 * both texts in step.
 */
using UnityEngine;

public class Game : MonoBehaviour 
{
	public MainField mainField;
	public ArroundField arroundField;
	public SaveLoad saveLoad;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh pointsText;
	
	void Start () 
	{
		mainField.level = VariableManager.currentLevel;
		scoreText.text = VariableManager.currentScore.ToString();
		
		// When set, both fields come back from SaveLoad; when cleared, as after a level, both are
		// made at random.
		if (VariableManager.continueGame) {
			mainField.LoadMainField();
			arroundField.LoadArroundField();
		} else {
			mainField.GenerateMainField();
			arroundField.GenerateArroundField();
		}
	}
	
	public void AddScore (int score, Vector3 position) 
	{
		VariableManager.currentScore += score;
		scoreText.text = VariableManager.currentScore.ToString();
		pointsText.transform.position = position;
		pointsText.text = "+" + score;
	}
	
	// The blocks have stopped: a pushed block on the edge ends the game, an empty field ends the level
	public void SearchBlocksOnEdgeField () 
	{
		bool empty = true;
		
		for (int i=0; i<mainField.width; i++) {
			for (int j=0; j<mainField.height; j++) {
				int direction = mainField.blocks[i,j].direction;
				// Only cells on the outer ring count, and only with a direction above zero; -1
				// marks an empty cell.
				if (direction>0 && (i==0 || j==0 || i==mainField.width-1 || j==mainField.height-1)) {
					saveLoad.SaveNewGame();
					Application.LoadLevel("Menu");
					// LoadLevel only takes effect at the end of the frame, so without this return
					// the scan would go on and save again.
					return;
				}
				if (direction!=-1) empty = false;
			}
		}
		
		if (empty) {
			VariableManager.currentLevel++;
			saveLoad.SaveNextLevel();
			// Cleared so that the next Game.Start makes new fields instead of loading.
			VariableManager.continueGame = false;
			Application.LoadLevel("Game");
		} else {
			saveLoad.SaveAllFielddData();
		}
	}
}
