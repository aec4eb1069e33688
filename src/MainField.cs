/*
 * Keeps a width-by-height grid of Block cells, fills it with colored block sprites, slides blocks
 * one cell at a time along their stored direction and removes same-color groups. GenerateMainField
 * or LoadMainField must run first so that blocks exists, and TurnBlocks relies on it afterwards.
 * TurnBlocks moves and animates blocks until nothing can move, then calls Finder, which
 * flood-marks matching cells through MarkDirtCell and counts them in the shared subScore.
 * TurnBlocks reads that count to either start another round or hand control back to game. Movement
 * treats direction -1 as an open cell, and matching treats colorize -1 as empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainField : MonoBehaviour 
{
	public int width = 10;
	public int height = 10;
	public Game game;
	public SaveLoad saveLoad;
	public Block[,] blocks;
	public int level;
	public int colorize = 5;
	public Transform cloneElement;
	private int subScore = 0;
	public List<Transform> tempBlocks;
	public List<int> tempDirection;
	
	public List<int> findCells;
	
	public void GenerateMainField () 
	{
		// Every cell gets a Block instance, so later code reads colorize and direction without
		// null checks.
		blocks = new Block[width,height];
		
		for (int i=0; i<width; i++) {
			for (int j=0; j<height; j++) {
				blocks[i,j] = ScriptableObject.CreateInstance<Block>();
			}
		}
		
		int counter = 0;
		
		// Side of the square spawn area around the centre, capped at 11. For example, level 3 with
		// colorize 5 gives 8, so with width 10 x is drawn from Random.Range(1, 9), which is 1 to
		// 8.
		int currentColorize = level + colorize;
		if (currentColorize>11) currentColorize = 11;
		
		// Number of blocks to place, capped at 30; the loop runs until that many open cells have
		// been filled.
		int currentSetColor = level + colorize;
		if (currentSetColor>30) currentSetColor = 30;
		
		do 
		{
			int x = Random.Range(width/2-currentColorize/2, width/2+currentColorize/2);
			int y = Random.Range(height/2-currentColorize/2, height/2+currentColorize/2);
			
			if (blocks[x,y].direction==-1) {
				Transform trans = Instantiate(cloneElement) as Transform;
				trans.position = new Vector3(x, y, 0);
				trans.name = x+":"+y;
				// The first colorize placements take colors 0, 1, 2 and so on in turn, and later
				// ones are random. The sprite name joins color and direction, as the loader does.
				int rand = (counter<colorize) ? counter : Random.Range(0, colorize);
				trans.GetComponent<tk2dSprite>().SetSprite("block_" + rand+"_0");
				blocks[x,y].block = trans;
				blocks[x,y].colorize = rand;
				blocks[x,y].direction = 0;
				counter ++;
			}
			
		} while (counter<currentSetColor);
		
	}
	
	public void LoadMainField() 
	{
		// Each record holds "b" as "x:y", plus "c" for color and "d" for direction. The "x:y" form
		// matches the transform names used everywhere else.
		List<object> loadedData = saveLoad.LoadFieldData("field_data");
		
		blocks = new Block[width,height];
		
		for (int i=0; i<width; i++) {
			for (int j=0; j<height; j++) {
				blocks[i,j] = ScriptableObject.CreateInstance<Block>();
			}
		}
		
		foreach (Dictionary<string,object> loadDict in loadedData) 
		{
			string[] pos = loadDict["b"].ToString().Split(new char[] {':'});
			int x = int.Parse(pos[0]);
			int y = int.Parse(pos[1]);
			blocks[x,y].colorize = int.Parse(loadDict["c"].ToString());
			blocks[x,y].direction = int.Parse(loadDict["d"].ToString());
			
			// Cells saved with color -1 get their values restored but no transform.
			if (blocks[x,y].colorize!=-1) {
				Transform trans = Instantiate(cloneElement) as Transform;
				trans.position = new Vector3(x, y, 0);
				trans.name = loadDict["b"].ToString();
				trans.GetComponent<tk2dSprite>().SetSprite("block_" + loadDict["c"]+"_" + loadDict["d"]);
				blocks[x, y].block = trans;
			}
		}

	}
	
	/// <summary>
	/// Direction codes, as the translations below show, are 1 for +y, 2 for +x, 3 for -y and 4 for
	/// -x. Each scan starts from the side blocks move toward, so a whole row of blocks shifts one
	/// step per pass and no block moves twice, which matches the one-unit animation.
	/// </summary>
	public IEnumerator TurnBlocks() {
		int counter;
		do {
			
			tempDirection.Clear();
			tempBlocks.Clear();
			
			counter = 0;
			
			for (int i=0; i<width; i++) {
				for (int j=height-2; j>=0; j--) {
					if (blocks[i,j].direction==1 && blocks[i,j+1].direction==-1) {
						blocks[i,j+1].colorize = blocks[i,j].colorize;
						blocks[i,j+1].direction = blocks[i,j].direction;
						blocks[i,j+1].block = blocks[i,j].block;
						blocks[i,j+1].block.name = i+":"+(j+1);
						blocks[i,j].Clear();
						tempBlocks.Add(blocks[i,j+1].block);
						tempDirection.Add(1);
						counter++;
					}
				}
			}
			
			for (int i=width-2; i>=0; i--) {
				for (int j=0; j<height; j++) {
					if (blocks[i,j].direction==2 && blocks[i+1,j].direction==-1) {
						blocks[i+1,j].colorize = blocks[i,j].colorize;
						blocks[i+1,j].direction = blocks[i,j].direction;
						blocks[i+1,j].block = blocks[i,j].block;
						blocks[i+1,j].block.name = (i+1)+":"+j;
						blocks[i,j].Clear();
						tempBlocks.Add(blocks[i+1,j].block);
						tempDirection.Add(2);
						counter++;
					}
				}
			}
			
			for (int i=0; i<width; i++) {
				for (int j=1; j<height; j++) {
					if (blocks[i,j].direction==3 && blocks[i,j-1].direction==-1) {
						blocks[i,j-1].colorize = blocks[i,j].colorize;
						blocks[i,j-1].direction = blocks[i,j].direction;
						blocks[i,j-1].block = blocks[i,j].block;
						blocks[i,j-1].block.name = i+":"+(j-1);
						blocks[i,j].Clear();
						tempBlocks.Add(blocks[i,j-1].block);
						tempDirection.Add(3);
						counter++;
					}
				}
			}
			
			for (int i=1; i<width; i++) {
				for (int j=0; j<height; j++) {
					if (blocks[i,j].direction==4 && blocks[i-1,j].direction==-1) {
						blocks[i-1,j].colorize = blocks[i,j].colorize;
						blocks[i-1,j].direction = blocks[i,j].direction;
						blocks[i-1,j].block = blocks[i,j].block;
						blocks[i-1,j].block.name = (i-1)+":"+j;
						blocks[i,j].Clear();
						tempBlocks.Add(blocks[i-1,j].block);
						tempDirection.Add(4);
						counter++;
					}
				}
			}
			
			// Four steps of 0.25 move each listed block exactly one cell. tempDirection is indexed
			// in parallel with tempBlocks.
			float turn = 0;
			int counter2 = 0;
			while (turn<1f) {
				foreach (Transform tr in tempBlocks) {
					int locDir = tempDirection[counter2];
					switch (locDir) {
						case 1: 
							tr.Translate(0, 0.25f, 0);
							break;
						case 2: 
							tr.Translate(0.25f, 0, 0);
							break;
						case 3: 
							tr.Translate(0, -0.25f, 0);
							break;
						case 4: 
							tr.Translate(-0.25f, 0, 0);
							break;
					}
					counter2++;
				}
				counter2 = 0;
				turn += 0.25f;
				yield return new WaitForSeconds(0.01f);
			}
			
		} while (counter>0);
		
		// Runs only once a pass moves nothing.
		Finder();
		
		// A cleared group of three or more may open space, so after waiting 0.5 s for the fade a
		// fresh TurnBlocks coroutine starts.
		if (subScore>=3) {
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(TurnBlocks());
		} else {
			game.SearchBlocksOnEdgeField();	
		}
	}
	

	
	/// <summary>
	/// subScore ends as the total of all marked cells across every group. Below 3 nothing is
	/// removed and every dirt flag is reset for the next search.
	/// </summary>
	private void Finder() 
	{
		subScore = 0;
		
		for (int i=0; i<width; i++) {
			for (int j=0; j<height; j++) {
				if (FindDirect(i, j)) {
					MarkDirtCell(i,j,0);
				}
			}
		}
		
		if (subScore>=3) {
			Vector3 position = Vector3.zero;
			foreach (Block blo in blocks) {
				if (blo.dirt) {
					// Vector3.zero marks "no position yet", so the score appears at the first
					// dirty block in array order.
					if (position==Vector3.zero) {
						position = blo.block.position;
					}
					blo.block.GetComponent<TweenAlphatk2d>().PlayForward();
					blo.Clear();
				}
			}
			game.AddScore(subScore, position);
		} else {
			foreach (Block blo in blocks) {
				if (blo.dirt) {
					blo.dirt = false;
				}
			}
		} 
	}
	
	/// <summary>
	/// True when at least two of the four neighbors share this cell's color, so the cell is the
	/// middle of a line or the corner of an L of three.
	/// </summary>
	private bool FindDirect(int i, int j) 
	{		
		if (blocks[i,j].colorize==-1) return false;
		
		int current = blocks[i,j].colorize;
		
		if (DetectUp(i)!=-1 && DetectRight(j)!=-1 && blocks[DetectUp(i),j].colorize==current && blocks[i,DetectRight(j)].colorize==current) {
			return true;
		}
		
		if (DetectUp(i)!=-1 && DetectDown(i)!=-1 && blocks[DetectUp(i),j].colorize==current && blocks[DetectDown(i),j].colorize==current) {
			return true;
		}
		
		if (DetectUp(i)!=-1 && DetectLeft(j)!=-1 && blocks[DetectUp(i),j].colorize==current && blocks[i,DetectLeft(j)].colorize==current) {
			return true;
		}
		
		if (DetectRight(j)!=-1 && DetectDown(i)!=-1 && blocks[i,DetectRight(j)].colorize==current && blocks[DetectDown(i),j].colorize==current) {
			return true;
		}
		
		if (DetectRight(j)!=-1 && DetectLeft(j)!=-1 && blocks[i,DetectRight(j)].colorize==current && blocks[i,DetectLeft(j)].colorize==current) {
			return true;
		}
		
		if (DetectDown(i)!=-1 && DetectLeft(j)!=-1 && blocks[DetectDown(i),j].colorize==current && blocks[i,DetectLeft(j)].colorize==current) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Up and Down step the first index and are bounded by width, while Left and Right step the
	/// second and are bounded by height. Each returns -1 off the grid, so DetectDown(9) with width
	/// 10 gives -1.
	/// </summary>
	private int DetectUp(int number) 
	{
		int current = number-1;
		if (current<0) return -1;
		return current;
	}
	
	private int DetectDown(int number) 
	{
		int current = number+1;
		if (current>=width) return -1;
		return current;
	}
	
	private int DetectLeft(int number) 
	{
		int current = number-1;
		if (current<0) return -1;
		return current;
	}
	
	private int DetectRight(int number) 
	{
		int current = number+1;
		if (current==height) return -1;
		return current;
	}
	
	/// <summary>
	/// Flood fill over same-colored neighbors. The dirt flag stops revisits, and oldDirection names
	/// the side just come from, so stepping up passes 2, which blocks the step back down.
	/// </summary>
	private void MarkDirtCell(int i, int j, int oldDirection) 
	{
		if (blocks[i,j].dirt) return;
		
		int cur = blocks[i,j].colorize;
		
		blocks[i,j].dirt = true;
		subScore++;
		if (FindSelectDirect(i,j)) {
			if (oldDirection!=1 && DetectUp(i)!=-1 && blocks[DetectUp(i),j].colorize==cur) {
				MarkDirtCell(DetectUp(i),j,2);
			}
			if (oldDirection!=2 && DetectDown(i)!=-1 && blocks[DetectDown(i),j].colorize==cur) {
				MarkDirtCell(DetectDown(i),j,1);
			}
			if (oldDirection!=3 && DetectLeft(j)!=-1 && blocks[i,DetectLeft(j)].colorize==cur) {
				MarkDirtCell(i,DetectLeft(j),4);
			}
			if (oldDirection!=4 && DetectRight(j)!=-1 && blocks[i,DetectRight(j)].colorize==cur) {
				MarkDirtCell(i,DetectRight(j),3);
			}	
		}
	}
	
	private bool FindSelectDirect(int i, int j) 
	{		
		if (blocks[i,j].colorize==-1) return false;
		
		int current = blocks[i,j].colorize;
		
		if (DetectUp(i)!=-1 && blocks[DetectUp(i),j].colorize==current) {
			return true;
		}
		
		if (DetectDown(i)!=-1 && blocks[DetectDown(i),j].colorize==current) {
			return true;
		}
		
		if (DetectLeft(j)!=-1 && blocks[i,DetectLeft(j)].colorize==current) {
			return true;
		}
		
		if (DetectRight(j)!=-1 && blocks[i,DetectRight(j)].colorize==current) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Destroys the object of the tweener whose callback is currently firing, which is the faded
	/// block.
	/// </summary>
	public void AfterBlockTweenAlpha() 
	{
		Destroy(UITweener.current.gameObject);	
	}
	
	
}
