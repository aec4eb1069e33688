/*
 * Drives the main menu: saved data is loaded first, then Start fills the score and level labels
 * from VariableManager and hooks up the buttons and toggles. Play, reset and escape all fade the
 * foreground in before acting. When there is a game to continue, the first Play press opens the
 * continue panel instead of loading.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour 
{
	public SaveLoad saveLoad;
	
	public tk2dUIItem playButton;
	public tk2dUIItem resetButton;
	
	public tk2dUIToggleButton btnSound;
	public tk2dUIToggleButton btnLanguage;
	
	public TweenScale2dtk playPanel;
	public TweenPosition playPosition;
	public TweenPosition resetPosition;
	
	public TweenAlphatk2d foreground;
	
	public tk2dTextMesh totalLevels;
	public tk2dTextMesh bestLevels;
	public tk2dTextMesh currentLevel;
	
	public tk2dTextMesh totalScore;
	public tk2dTextMesh bestScore;
	public tk2dTextMesh currentScore;
	
	private bool openContinue = false;
	private SoundManager soundManager;
	
	void Awake() 
	{
		// Called in Awake, so it runs ahead of this object's Start, which reads the labels'
		// values.
		saveLoad.LoadAllData();
	}
	
	// Use this for initialization
	void Start ()
	{		
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		
		btnSound.IsOn = SoundManager.soundEnable;
		// The language toggle being on means English, so only a stored "Russian" turns it off;
		// otherwise it keeps its scene state.
		if (PlayerPrefs.GetString("Language")=="Russian") {
			btnLanguage.IsOn = false;
		}
		
		playButton.OnClick += PlayGame;
		resetButton.OnClick += ResetGame;
		
		btnSound.OnToggle += SoundButton;
		btnLanguage.OnToggle += SwitchLanguage;
		
		totalScore.text = VariableManager.topScore.ToString();
		bestScore.text = VariableManager.bestScore.ToString();
		currentScore.text = VariableManager.currentScore.ToString();
		
		totalLevels.text = VariableManager.totalLevel.ToString();
		bestLevels.text = VariableManager.bestLevel.ToString();
		currentLevel.text = VariableManager.currentLevel.ToString();
	}
	
	void Update() 
	{
		if (Input.GetKeyDown("escape")) {
			StartCoroutine(ExitFromGame());
		}
	}
	
	private void PlayGame() 
	{
		// The first press with a game to continue plays the panel tweens and sets openContinue.
		// Any later press, or a press with nothing to continue, loads "Game".
		if (!openContinue && VariableManager.continueGame) {
			playPanel.PlayForward();
			playPosition.PlayForward();
			resetPosition.PlayForward();
			openContinue = true;
		} else {
			StartCoroutine(LoadLevel("Game"));	
		}
	}
	
	private void ResetGame() 
	{
		saveLoad.SaveNewGame();
		StartCoroutine(LoadLevel("Game"));	
	}
	
	private IEnumerator LoadLevel(string level) 
	{
		// Brings the foreground to the origin at z -9, plays its alpha tween in reverse and loads
		// the scene one second later.
		foreground.transform.position = new Vector3(0,0,-9);
		
		foreground.PlayReverse();
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(level);
	}
	
	public void RepositionForeground()
	{
		foreground.transform.position = new Vector3(1000f, 1000f, 1000f);
	}
	
	private void SoundButton(tk2dUIToggleButton sender) 
	{
		SoundManager.soundEnable = sender.IsOn;
		if (soundManager!=null) {
			soundManager.SwitchSound();
		}
	}
	
	private void SwitchLanguage(tk2dUIToggleButton sender) {
		if (sender.IsOn) {
			Localization.instance.currentLanguage = "English";
			PlayerPrefs.SetString("Language","English");
		} else {
			Localization.instance.currentLanguage = "Russian";
			PlayerPrefs.SetString("Language","Russian");
		}
	}
	
	
	bool firstAccess = false;
	public void SetTweenerData() 
	{
		// Only the first call schedules the reset, which sets the panel's scale range to x 13 to
		// 33 after 0.2 seconds.
		if (firstAccess) return;
		firstAccess = true;
		StartCoroutine(YieldSetTweenerData());
	}
	
	private IEnumerator YieldSetTweenerData() 
	{
		yield return new WaitForSeconds(0.2f);
		playPanel.from = new Vector3(13, 13, 1);
		playPanel.to = new Vector3(33, 13, 1);
		playPanel.delay = 0f;
		playPanel.ResetToBeginning();
	}
	
	/// <summary>
	/// Same fade as LoadLevel, but quits after 0.8 seconds.
	/// </summary>
	private IEnumerator ExitFromGame() {
		foreground.transform.position = new Vector3(0,0,-9);
		
		foreground.PlayReverse();
		yield return new WaitForSeconds(0.8f);
		Application.Quit();
	}
	
}
