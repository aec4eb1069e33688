using UnityEngine;

/// <summary>
/// Attaching this script to an object and it will keep itself localized.
/// You can attach this script directly to a tk2dTextMesh or tk2dSprite and it will automatically
/// update its text value or sprite from the localization key.
/// </summary>

public class UILocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>

	public string key;

	string mLanguage;
	bool mStarted = false;

	// Use this for localization
	void OnLocalize (Localization loc) { Localize(); }

	// Localize the widgets on enable
	void OnEnable () { if (mStarted && Localization.instance != null) Localize(); }

	// Localize the widget on start
	void Start ()
	{
		mStarted = true;
		if (Localization.instance != null) Localize();
	}

	/// <summary>
	/// Force-localize the widget.
	/// </summary>

	public void Localize ()
	{
		Localization loc = Localization.instance;
		Transform myTrans = transform;
		tk2dTextMesh tt = myTrans.GetComponent<tk2dTextMesh>();
		tk2dSprite ss = myTrans.GetComponent<tk2dSprite>();

		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && tt != null)
		{
			key = tt.text;
		}

		string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Get(key);

		if (tt != null) tt.text = val;
		else if (ss != null) ss.SetSprite(val);

		mLanguage = loc.currentLanguage;
	}
}
