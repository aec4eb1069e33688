/*
 * Checks the menu against PlayerPrefs: the six numbers it shows, the totals a new game writes, the
 * sound and language toggles and how they hold over a restart, quitting on escape, and the music's
 * change of clip. It also checks the serializer and ByteReader directly.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Paired by index with keys: TotalScore shows top_score, CurrentLevel shows current_level, and
	/// so on.
	/// </summary>
	static readonly string[] numbers = { "TotalScore", "BestScore", "CurrentScore", "TotalLevels", "BestLevels", "CurrentLevel" };
	static readonly string[] keys = { "top_score", "best_score", "current_score", "total_levels", "best_level", "current_level" };

	static void Store (params int[] values)
	{
		// The values follow the order of keys, and at least six must be given.
		for (int k = 0; k < keys.Length; k++) PlayerPrefs.SetInt(keys[k], values[k]);
	}

	[Fact]
	public void MenuShowsZerosOnAFirstRunThenWhatPlayerPrefsHolds ()
	{
		Run.FirstRun();
		// A first run writes first_run as 1 and shows 0 for every number.
		Assert.Equal(1, PlayerPrefs.GetInt("first_run"));
		Assert.All(numbers, name => Assert.Equal("0", Run.Text(name)));
		Store(12, 7, 5, 4, 3, 2);
		Run.Restart();
		Assert.Equal(new[] { "12", "7", "5", "4", "3", "2" }, numbers.Select(Run.Text));
	}

	[Fact]
	public void NewGameAddsTheCurrentScoreAndLevelToTheTotalsKeepsTheBestsAndLoadsTheGame ()
	{
		Run.FirstRun();
		Store(10, 8, 5, 3, 4, 2);
		Run.Restart();
		Program.Command("click Reset");
		Assert.NotNull(Run.Find<MainField>());
		// From 10, 8, 5, 3, 4, 2: top_score becomes 10+5 = 15 and total_levels 3+2 = 5, the bests
		// stay 8 and 4, and the current score and level go back to 0.
		Assert.Equal(new[] { 15, 8, 0, 5, 4, 0 }, keys.Select(key => PlayerPrefs.GetInt(key)));
	}

	[Fact]
	public void SoundToggleSilencesTheMusicAndTheChoiceHoldsAfterARestart ()
	{
		Run.FirstRun();
		Program.Command("click Sound");
		// Turning music off sets the volume to 0 and stores music as the text False.
		Assert.Equal(0, SoundManager.soundManager.mainAudioSource.volume);
		Assert.Equal("False", PlayerPrefs.GetString("music"));
		Run.Restart();
		Assert.Equal(0, SoundManager.soundManager.mainAudioSource.volume);
		// After the restart the toggle starts off, matching the stored choice.
		Assert.False(Run.Find<tk2dUIToggleButton>().IsOn);
		Program.Command("click Sound");
		Assert.Equal(1, SoundManager.soundManager.mainAudioSource.volume);
	}

	[Fact]
	public void LanguageToggleChangesEveryCaptionAndTheChoiceHoldsAfterARestart ()
	{
		Run.FirstRun();
		Program.Command("click Language");
		// The Reset caption reads Новая игра in Russian and New game in English.
		Assert.Equal(new[] { "Играть", "Новая игра", "Всего" }, new[] { "Play", "Reset", "Total" }.Select(Run.Text));
		Run.Restart();
		Assert.Equal("Играть", Run.Text("Play"));
		Program.Command("click Language");
		Assert.Equal(new[] { "Play", "New game", "Total" }, new[] { "Play", "Reset", "Total" }.Select(Run.Text));
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void EscapeQuits ()
	{
		Run.FirstRun();
		Program.Command("key escape");
		Assert.True(Application.quit);
	}

	[Fact]
	public void MusicPlaysAnotherClipWhenOneEnds ()
	{
		Run.FirstRun();
		AudioSource music = SoundManager.soundManager.mainAudioSource;
		AudioClip clip = music.clip;
		int changes = 0, seconds = 0;
		for (int i = 0; i < 100; i++) {
			Application.Run(1f);
			seconds++;
			if (music.clip == clip) {
				// A clip may last at most its length plus the one-second step of this loop before
				// another replaces it.
				Assert.True(seconds <= clip.length + 1, clip.name + " played twice in a row");
				continue;
			}
			changes++;
			clip = music.clip;
			seconds = 0;
		}
		// Over 100 seconds of game time the clip must change at least five times.
		Assert.True(changes >= 5);
	}

	class Sample { public int myCount = 3; public float myRatio = 1.5f; public string playerName = "Ann"; }

	[Fact]
	public void SerializeObjectWritesPublicFieldsInSnakeCase ()
	{
		// Each capital becomes an underscore and its lower case, so myCount gives my_count.
		Assert.Equal("{\"my_count\":3,\"my_ratio\":1.5,\"player_name\":\"Ann\"}", MiniJSONSerializer.SerializeObject(new Sample()));
	}

	[Fact]
	public void ReadDictionarySkipsCommentsAndReadsCrlfAndEscapesAndGetFallsBackToTheKey ()
	{
		// The comment line is skipped and CRLF ends A's line. The backslash and n in B's value
		// become a newline, and the line without = is dropped, which leaves two pairs.
		var dictionary = new ByteReader(Encoding.UTF8.GetBytes("// A = comment\r\nA = 1\r\nB = x\\ny\nno pair\n")).ReadDictionary();
		Assert.Equal(2, dictionary.Count);
		Assert.Equal("1", dictionary["A"]);
		Assert.Equal("x\ny", dictionary["B"]);
		Run.FirstRun();
		// A key the language lacks comes back as itself.
		Assert.Equal("Missing", Localization.instance.Get("Missing"));
	}
}
