/*
 * Drives the game through Program's commands on a scene built from PlayerPrefs, then checks the
 * fields, sprites, texts and saved keys it leaves. Most tests start from Saved, which writes a
 * main field and the waiting blocks as a saved game and clicks into it. Cells then reads the
 * occupied cells back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	// Colour 0 at (5,4) and (5,5) waits for a third from below; the block of colour 1 at (4,4), pushed right, rests on it;
	// colour 3 at (9,9) takes the corner.
	static readonly int[] group = { 5, 4, 0, 0, 5, 5, 0, 0, 4, 4, 1, 2, 7, 4, 2, 0, 9, 9, 3, 0 };

	// A saved game with the main field's cells given as x, y, colour, direction, and every waiting block of colour 0.
	static void Saved (int score, params int[] cells)
	{
		Run.FirstRun();
		var given = new Dictionary<string, int[]>();
		// Keys are "x:y", so a later quadruple for the same cell replaces an earlier one.
		for (int k = 0; k < cells.Length; k += 4) given[cells[k] + ":" + cells[k + 1]] = new[] { cells[k + 2], cells[k + 3] };
		var field = new List<Dictionary<string, string>>();
		var arround = new List<Dictionary<string, string>>();
		for (int x = 0; x < 12; x++) {
			for (int y = 0; y < 10; y++) {
				// Cells not given get colour and direction -1, the values Block.Clear gives an
				// empty cell.
				int[] cell = given.GetValueOrDefault(x + ":" + y, new[] { -1, -1 });
				// The main field takes x 0 to 9, 100 cells, while the waiting ring takes all 120
				// for x 0 to 11.
				if (x < 10) field.Add(new Dictionary<string, string> { { "b", x + ":" + y }, { "c", cell[0] + "" }, { "d", cell[1] + "" } });
				// Direction is x/3+1: x 0–2 give 1, 3–5 give 2, 6–8 give 3 and 9–11 give 4, each
				// with ten rows.
				arround.Add(new Dictionary<string, string> { { "b", x + ":" + y }, { "c", "0" }, { "d", x / 3 + 1 + "" } });
			}
		}
		PlayerPrefs.SetString("field_data", MiniJSON.Json.Serialize(field));
		PlayerPrefs.SetString("arround_data", MiniJSON.Json.Serialize(arround));
		PlayerPrefs.SetString("continue_game", "true");
		PlayerPrefs.SetInt("current_score", score);
		Run.Restart();
		// One click alone leaves no MainField, as AMoveIsSavedAndContinuedAfterARestart checks, so
		// the second click is needed to reach the game.
		Program.Command("click Play");
		Program.Command("click Play");
	}

	/// <summary>
	/// Cast flattens the 2D array with y running fastest, so cells come in order of x, then y;
	/// direction -1 marks an empty cell.
	/// </summary>
	static IEnumerable<Block> Cells () { return Run.Find<MainField>().blocks.Cast<Block>().Where(b => b.direction != -1); }

	[Fact]
	public void NewGameGeneratesTheLevelsClusterAndTheWaitingBlocks ()
	{
		Run.FirstRun();
		Program.Command("click Play");
		// A new game holds one block of each colour 0 to 4, all with direction 0 inside the square
		// 3..6.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Cells().Select(b => b.colorize).OrderBy(c => c));
		Assert.All(Cells(), b => Assert.True(b.direction == 0 && b.block.position.x >= 3 && b.block.position.x <= 6 && b.block.position.y >= 3 && b.block.position.y <= 6));
		Block[,] waiting = Run.Find<ArroundField>().blocks;
		// Five field sprites plus 120 waiting ones.
		Assert.Equal(125, Object.FindObjectsOfType<tk2dSprite>().Length);
		// k runs over the 12 by 10 waiting array: k = 47 is [4,7], and its direction 47/30+1 = 2
		// matches 4/3+1.
		Assert.All(Enumerable.Range(0, 120), k => Assert.Equal(k / 30 + 1, waiting[k / 10, k % 10].direction));
		// The asserts expect each waiting block one step further out per index inside its group:
		// [0,2] at (2,-1) below, [5,3] at (-3,3) left, [7,4] at (4,11) above and [11,9] at (12,9)
		// right.
		Assert.True(waiting[0, 2].block.position == new Vector3(2, -1, 0) && waiting[5, 3].block.position == new Vector3(-3, 3, 0));
		Assert.True(waiting[7, 4].block.position == new Vector3(4, 11, 0) && waiting[11, 9].block.position == new Vector3(12, 9, 0));
	}

	[Fact]
	public void APushIntoATakenCellDoesNothingAndAGroupOfThreeIsClearedAndTheFreedBlockMovesOn ()
	{
		Saved(0, group);
		Transform waiting = Run.Find<ArroundField>().blocks[6, 9].block;
		// Colour 3 holds the corner (9,9), so this push lands on a taken cell and the block
		// waiting at [6,9] must stay as it was.
		Program.Command("push 2 9");
		Assert.Same(waiting, Run.Find<ArroundField>().blocks[6, 9].block);
		// A third block of colour 0 joins (5,4) and (5,5), scoring 3, and the freed block of
		// colour 1 runs on until it rests against colour 2 at (7,4).
		Program.Command("push 0 5");
		Assert.Equal("3", Run.Text("Score"));
		Assert.Equal("+3", Run.Text("Points"));
		Block[,] blocks = Run.Find<MainField>().blocks;
		// In x order the three left are (6,4) colour 1, (7,4) colour 2 and (9,9) colour 3.
		Assert.Equal(new[] { 1, 2, 3 }, Cells().Select(b => b.colorize));
		Assert.Equal(1, blocks[6, 4].colorize);
		Assert.True(blocks[6, 4].block.position == new Vector3(6, 4, 0));
		// There were 125 sprites before the move, and after three blocks are cleared the assert
		// expects 123.
		Assert.Equal(123, Object.FindObjectsOfType<tk2dSprite>().Length);
	}

	// The group's job on a field higher than wide, the corner block moved to its top: the search stays in the field.
	[Fact]
	public void AGroupIsClearedOnAFieldThatIsNotSquare ()
	{
		Saved(0, group);
		// The corner block moves from 9:9 to 9:11, a row that exists only once the height is 12.
		PlayerPrefs.SetString("field_data", PlayerPrefs.GetString("field_data").Replace("9:9", "9:11"));
		System.Action<string> build = Application.sceneBuilder;
		// The height is set after the builder makes the scene and before Frame calls Awake on it.
		Application.sceneBuilder = scene => { build(scene); Run.Find<MainField>().height = 12; };
		Application.LoadLevel("Game");
		// LoadLevel takes effect only at a frame's end, so a second of frames is run to load and
		// start the scene.
		Application.Run(1f);
		Program.Command("push 0 5");
		Assert.Equal("3", Run.Text("Score"));
	}

	// A cleared block's empty sprite, and numbers other than int and float, are written as they are.
	[Fact]
	public void MiniJSONSerializerWritesANullFieldAndEveryNumber ()
	{
		Assert.Equal("{\"block\":null,\"colorize\":-1,\"direction\":-1,\"dirt\":false}", MiniJSONSerializer.SerializeObject(ScriptableObject.CreateInstance<Block>()));
		// A tuple's Item1 and Item2 come out as _item1 and _item2, with the long 5 and the double
		// 0.5 both written as numbers.
		Assert.Equal("{\"_item1\":5,\"_item2\":0.5}", MiniJSONSerializer.SerializeObject((5L, 0.5)));
	}

	[Fact]
	public void ABlockThatReachesTheEdgeEndsTheGameAndTheMenuShowsTheTotals ()
	{
		Saved(7, group);
		// No block of the group stands in the way of this push, so the block runs to the field's
		// edge.
		Program.Command("push 0 0");
		Assert.Null(Run.Find<MainField>());
		// The score of 7 goes into the total and the best, and the current score goes back to 0.
		Assert.Equal(new[] { "7", "7", "0" }, new[] { "TotalScore", "BestScore", "CurrentScore" }.Select(Run.Text));
	}

	[Fact]
	public void ClearingTheLastBlocksStartsTheNextLevelWithOneBlockMore ()
	{
		// Only the two blocks of colour 0 are placed, so clearing them with a third empties the
		// field.
		Saved(0, 5, 4, 0, 0, 5, 5, 0, 0);
		Program.Command("push 0 5");
		Assert.Equal(1, PlayerPrefs.GetInt("current_level"));
		// Level 1 starts with six blocks, one more than the five of a new game.
		Assert.Equal(6, Cells().Count());
	}

	[Fact]
	public void AMoveIsSavedAndContinuedAfterARestart ()
	{
		Saved(0, group);
		Program.Command("push 0 5");
		// The grid after the move is kept to compare with the continued game.
		string grid = Program.Grid();
		Run.Restart();
		Program.Command("click Play");
		// After a restart the first click stays in the menu, and the second continues the saved
		// game.
		Assert.Null(Run.Find<MainField>());
		Program.Command("click Play");
		Assert.Equal(grid, Program.Grid());
		Assert.Equal("3", Run.Text("Score"));
	}
}
