/*
 * Keeps three waiting blocks on each line of every side of the main field, with their sprites just
 * outside it, and moves them in when the player pushes. Game's Start calls GenerateArroundField or
 * LoadArroundField to fill the 12 by width table, and both go through SetBlock, which makes each
 * sprite from the MainField's clone element. PushBlock copies a waiting block into an empty edge
 * cell of MainField, moves its line along, and starts MainField's TurnBlocks coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

// The blocks that wait around the main field: x = side * 3 + place, y = the line.
// Side 0 is below the field, 1 left, 2 above, 3 right; place 0 goes in next.
public class ArroundField : MonoBehaviour 
{
	public MainField mainField;
	public SaveLoad saveLoad;
	public Block[,] blocks;
	
	public void GenerateArroundField () 
	{
		blocks = new Block[12, mainField.width];
		
		for (int x=0; x<12; x++) {
			for (int y=0; y<mainField.width; y++) {
				blocks[x,y] = ScriptableObject.CreateInstance<Block>();
				// Random.Range with ints excludes its maximum, so colours run from 0 to colorize -
				// 1.
				SetBlock(x, y, Random.Range(0, mainField.colorize));
			}
		}
	}
	
	public void LoadArroundField () 
	{
		List<object> loadedData = saveLoad.LoadFieldData("arround_data");
		
		blocks = new Block[12, mainField.width];
		
		foreach (Dictionary<string,object> loadDict in loadedData) 
		{
			// Each saved entry holds "b" as "x:y" and "c" as the colour. The direction isn't
			// saved: SetBlock works it out again from x. Cells with no entry stay null.
			string[] pos = loadDict["b"].ToString().Split(new char[] {':'});
			int x = int.Parse(pos[0]);
			int y = int.Parse(pos[1]);
			blocks[x,y] = ScriptableObject.CreateInstance<Block>();
			SetBlock(x, y, int.Parse(loadDict["c"].ToString()));
		}
	}
	
	// The player's move: the next block of the line goes into the main field, if its edge cell is empty
	public void PushBlock (int side, int line) 
	{
		// The target edge cell is (line, 0) for side 0, (0, line) for side 1, (line, height - 1)
		// for side 2 and (width - 1, line) for side 3. With width 8, "push 3 2" targets (7, 2).
		int i = (side==1) ? 0 : (side==3) ? mainField.width-1 : line;
		int j = (side==0) ? 0 : (side==2) ? mainField.height-1 : line;
		Block cell = mainField.blocks[i,j];
		
		// If the edge cell is taken, the push is refused and nothing moves.
		if (cell.direction!=-1) return;
		
		// This is the column of place 0, the block that goes in. Its values must be copied into
		// the cell before the line shifts over them.
		int x = side*3;
		cell.colorize = blocks[x,line].colorize;
		cell.direction = blocks[x,line].direction;
		cell.block = blocks[x,line].block;
		cell.block.position = new Vector3(i, j, 0);
		cell.block.name = i+":"+j;
		
		// Ascending order reads each next place before it is overwritten. Direction isn't copied
		// because all three places of a side share side + 1.
		for (int place=0; place<2; place++) {
			blocks[x+place,line].colorize = blocks[x+place+1,line].colorize;
			blocks[x+place,line].block = blocks[x+place+1,line].block;
			blocks[x+place,line].block.position = Position(x+place, line);
		}
		// Place 2 gets a new sprite, since its old one now stands at place 1.
		SetBlock(x+2, line, Random.Range(0, mainField.colorize));
		
		mainField.StartCoroutine(mainField.TurnBlocks());
	}
	
	private void SetBlock (int x, int y, int color) 
	{
		Transform trans = Instantiate(mainField.cloneElement) as Transform;
		trans.position = Position(x, y);
		blocks[x,y].block = trans;
		blocks[x,y].colorize = color;
		// Direction is the side plus one, so a block made here carries 1 to 4.
		blocks[x,y].direction = x/3+1;
		trans.GetComponent<tk2dSprite>().SetSprite("block_" + color + "_" + blocks[x,y].direction);
	}
	
	private Vector3 Position (int x, int y) 
	{
		int place = x%3;
		switch (x/3) {
			case 0: return new Vector3(y, -1-place, 0);
			case 1: return new Vector3(-1-place, y, 0);
			case 2: return new Vector3(y, mainField.height+place, 0);
			default: return new Vector3(mainField.width+place, y, 0);
		}
	}
}
