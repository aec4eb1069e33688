using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the example; a restart keeps only what PlayerPrefs holds, as a new process would.
public static class Run
{
	public static void Restart ()
	{
		if (SoundManager.soundManager != null) Object.Destroy(SoundManager.soundManager.gameObject);
		SoundManager.soundManager = null;
		Application.quit = false;
		// Program.Start builds a fresh SoundManager only once the old one is destroyed and the
		// static cleared, as in a new process.
		Program.Start();
	}

	public static void FirstRun ()
	{
		// Clearing every key also removes "first_run", so the menu treats this as a first run.
		PlayerPrefs.DeleteAll();
		Restart();
	}

	public static string Text (string name) { return GameObject.Find(name).GetComponent<tk2dTextMesh>().text; }

	public static T Find<T> () where T : Object { return Object.FindObjectsOfType<T>().FirstOrDefault(); }
}
