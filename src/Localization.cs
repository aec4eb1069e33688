using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the key = value pairs of the current language and tells every UILocalize when it changes.
/// </summary>

public class Localization : MonoBehaviour
{
	public static Localization instance;

	/// <summary>
	/// One text asset a language, named after it.
	/// </summary>

	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	void Awake ()
	{
		instance = this;
		currentLanguage = PlayerPrefs.GetString("Language", "English");
	}

	/// <summary>
	/// Loads the language, stores it and localizes every widget under LocaLizationRoot.
	/// </summary>

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			foreach (TextAsset asset in languages)
			{
				if (asset.name != value) continue;
				mDictionary = new ByteReader(asset).ReadDictionary();
				mLanguage = value;
				PlayerPrefs.SetString("Language", value);
				LocaLizationRoot.Broadcast("OnLocalize", this);
			}
		}
	}

	/// <summary>
	/// The value of the key in the current language, or the key itself where it has none.
	/// </summary>

	public string Get (string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}
}
