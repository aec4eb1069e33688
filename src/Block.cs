using UnityEngine;

public class Block : ScriptableObject 
{
	public Transform block;
	public int colorize = -1;
	public int direction = -1;
	public bool dirt = false;
	
	// Empties the cell; the sprite is left to the caller, which moves or fades it
	public void Clear () 
	{
		block = null;
		colorize = -1;
		direction = -1;
		dirt = false;
	}
}
