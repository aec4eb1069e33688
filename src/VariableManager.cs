/// <summary>
/// Static values that outlive scene loads; Game reads the current level, score and continue flag
/// from here.
/// </summary>
public class VariableManager 
{
	public static int firstRun;
	public static bool music;
	
	public static int topScore;
	public static int bestScore;
	public static int totalLevel;
	public static int bestLevel;
	
	public static bool continueGame;
	public static int currentScore;
	public static int currentLevel;
}
