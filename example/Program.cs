// The example program does Unity's part for the game: it builds the Menu and Game scenes as the Unity editor
// held them, runs the frames and takes typed commands, one a line: click NAME, key NAME, push SIDE LINE.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Prints the screen once after the Menu has started, then again after each command. It stops
	/// at the end of input or once Application.Quit has been called.
	/// </summary>
	public static void Main ()
	{
		Start();
		System.Console.Write(Screen());
		string line;
		while (!Application.quit && (line = System.Console.ReadLine()) != null) {
			Command(line);
			System.Console.Write(Screen());
		}
	}

	public static void Start ()
	{
		// The builder must be set before the first load, because Application.Frame calls it when
		// it builds the pending scene.
		Application.sceneBuilder = Build;
		Application.LoadLevel("Menu");
		// LoadLevel only marks the scene. The Menu is built at the end of the first frame and gets
		// Awake and OnEnable there; its Start runs on the next frame.
		Application.Run(3f);
	}

	// Runs the command, then about three seconds of game time.
	public static void Command (string line)
	{
		string[] word = line.Split(' ');
		// Only a two-word command can name an item, and the first object with that name wins,
		// whatever its type.
		tk2dUIItem item = Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => word.Length == 2 && i.name == word[1]);
		ArroundField arroundField = Object.FindObjectsOfType<ArroundField>().FirstOrDefault();
		// With fewer or more than three words, these -1 defaults stay and fail the range check
		// below, so such a push prints the help text.
		int side = -1, place = -1;
		if (word.Length == 3) {
			int.TryParse(word[1], out side);
			int.TryParse(word[2], out place);
		}
		if (word[0] == "click" && item != null) item.Click();
		else if (word[0] == "key" && word.Length == 2) Input.Press(word[1]);
		else if (word[0] == "push" && arroundField != null && side >= 0 && side < 4 && place >= 0 && place < arroundField.mainField.width) arroundField.PushBlock(side, place);
		else System.Console.WriteLine("commands: click NAME (a button or toggle), key NAME (escape), push SIDE LINE (side 0 below, 1 left, 2 above, 3 right)");
		// These three seconds are 150 frames of 20 ms, enough for a click's scene load or a push's
		// coroutine to play out.
		Application.Run(3f);
	}

	// What a player sees: the texts, the blocks' colours where they stand, and the music.
	public static string Screen ()
	{
		StringBuilder screen = new StringBuilder();
		// Every text mesh in the scene, captions and score texts alike, gets one line as name:
		// text.
		foreach (tk2dTextMesh text in Object.FindObjectsOfType<tk2dTextMesh>()) screen.AppendLine(text.name + ": " + text.text);
		screen.Append(Grid());
		AudioSource music = SoundManager.soundManager == null ? null : SoundManager.soundManager.mainAudioSource;
		if (music != null) screen.AppendLine("music: " + music.clip.name + ", volume " + music.volume);
		return screen.ToString();
	}

	/// <summary>
	/// Draws the main field with a three-cell margin on each side, where ArroundField puts its
	/// waiting blocks. A cell shows the colour digit of a sprite standing exactly at that x and y,
	/// or a dot. Outside the Game scene there is no MainField, so the grid is empty.
	/// </summary>
	public static string Grid ()
	{
		StringBuilder grid = new StringBuilder();
		MainField mainField = Object.FindObjectsOfType<MainField>().FirstOrDefault();
		tk2dSprite[] sprites = Object.FindObjectsOfType<tk2dSprite>();
		if (mainField == null) return "";
		grid.Append("x:  ");
		// The header prints the last digit of each x: x = -3 gives (-3 + 10) % 10 = 7, and x = 12
		// gives 2.
		for (int x = -3; x < mainField.width + 3; x++) grid.Append((x + 10) % 10);
		// Rows run from the top, y = height + 2, down to y = -3, so the field reads as it stands
		// on screen.
		for (int y = mainField.height + 2; y >= -3; y--) {
			grid.AppendLine().Append(y.ToString().PadLeft(3) + " ");
			for (int x = -3; x < mainField.width + 3; x++) {
				tk2dSprite sprite = sprites.FirstOrDefault(s => s.transform.position == new Vector3(x, y, 0));
				// Sprite names are "block_" + colour + "_" + direction, so index 6 is the colour's
				// first digit: "block_4_2" shows 4.
				grid.Append(sprite == null ? '.' : sprite.spriteName[6]);
			}
		}
		return grid.AppendLine().ToString();
	}

	static void Build (string scene)
	{
		if (scene == "Menu") BuildMenu();
		if (scene == "Game") BuildGame();
	}

	static void BuildMenu ()
	{
		SaveLoad saveLoad = Add<SaveLoad>("SaveLoad");
		GameObject sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>().musicSound = new AudioClip[] { new AudioClip { name = "Morning", length = 8 }, new AudioClip { name = "Forest", length = 12 }, new AudioClip { name = "Rain", length = 15 } };
		Transform root = Add<LocaLizationRoot>("LocaLizationRoot").transform;
		// The names must match the TextAsset names, because Localization picks a language by asset
		// name.
		Add<Localization>("Localization").languages = new TextAsset[] { Language("English"), Language("Russian") };

		Menu menu = Add<Menu>("Menu");
		menu.saveLoad = saveLoad;
		menu.playButton = Caption("Play", "Play", root).AddComponent<tk2dUIItem>();
		menu.resetButton = Caption("Reset", "NewGame", root).AddComponent<tk2dUIItem>();
		menu.btnSound = Caption("Sound", "Sound", root).AddComponent<tk2dUIToggleButton>();
		menu.btnLanguage = Caption("Language", "Language", root).AddComponent<tk2dUIToggleButton>();
		// Both toggles start on; a click flips IsOn before OnToggle is raised.
		menu.btnSound.IsOn = menu.btnLanguage.IsOn = true;
		foreach (string key in new string[] { "Score", "Levels", "Total", "Best", "Current" }) Caption(key, key, root);
		menu.playPanel = Caption("PlayPanel", "Continue", root).AddComponent<TweenScale2dtk>();
		menu.playPosition = Add<TweenPosition>("PlayPosition");
		menu.resetPosition = Add<TweenPosition>("ResetPosition");
		menu.foreground = Add<TweenAlphatk2d>("Foreground");
		menu.totalScore = Add<tk2dTextMesh>("TotalScore");
		menu.bestScore = Add<tk2dTextMesh>("BestScore");
		menu.currentScore = Add<tk2dTextMesh>("CurrentScore");
		menu.totalLevels = Add<tk2dTextMesh>("TotalLevels");
		menu.bestLevels = Add<tk2dTextMesh>("BestLevels");
		menu.currentLevel = Add<tk2dTextMesh>("CurrentLevel");

		menu.foreground.eventReceiver = menu.playPanel.eventReceiver = menu.gameObject;
		menu.foreground.callWhenFinished = "RepositionForeground";
		menu.playPanel.callWhenFinished = "SetTweenerData";
		// The scene's intro
		menu.foreground.PlayForward();
		menu.playPanel.PlayForward();
	}

	/// <summary>
	/// Every cross reference is set here, before Game.Start makes or loads the fields on the next
	/// frame.
	/// </summary>
	static void BuildGame ()
	{
		SaveLoad saveLoad = Add<SaveLoad>("SaveLoad");
		MainField mainField = Add<MainField>("MainField");
		ArroundField arroundField = Add<ArroundField>("ArroundField");
		Game game = Add<Game>("Game");
		game.scoreText = Add<tk2dTextMesh>("Score");
		game.pointsText = Add<tk2dTextMesh>("Points");

		// As a prefab the block is kept out of the scene: it never shows in the grid and gets no
		// Start. Only its Instantiate copies appear.
		GameObject block = new GameObject("Block", true);
		block.AddComponent<tk2dSprite>();
		// Instantiate copies components member by member, so every block clone keeps this fade's
		// receiver, the MainField.
		TweenAlphatk2d fade = block.AddComponent<TweenAlphatk2d>();
		fade.eventReceiver = mainField.gameObject;
		fade.callWhenFinished = "AfterBlockTweenAlpha";

		mainField.cloneElement = block.transform;
		mainField.tempBlocks = new List<Transform>();
		mainField.tempDirection = new List<int>();
		mainField.findCells = new List<int>();
		mainField.game = game;
		saveLoad.mainField = arroundField.mainField = game.mainField = mainField;
		saveLoad.arroundField = game.arroundField = arroundField;
		mainField.saveLoad = arroundField.saveLoad = game.saveLoad = saveLoad;
	}

	/// <summary>
	/// The GameObject makes its own Transform, so the new object ends up with that and the one
	/// component of type T.
	/// </summary>
	static T Add<T> (string name, Transform parent = null) where T : Component, new()
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		return gameObject.AddComponent<T>();
	}

	// A localized text under the LocaLizationRoot.
	static GameObject Caption (string name, string key, Transform root)
	{
		tk2dTextMesh text = Add<tk2dTextMesh>(name, root);
		text.gameObject.AddComponent<UILocalize>().key = key;
		return text.gameObject;
	}

	/// <summary>
	/// Reads NAME.txt from the program's folder. A missing file makes File.ReadAllBytes throw while
	/// the Menu is being built.
	/// </summary>
	static TextAsset Language (string name)
	{
		return new TextAsset { name = name, bytes = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, name + ".txt")) };
	}
}
