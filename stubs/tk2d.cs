// Stand-in for 2D Toolkit (tk2d): sprites and text meshes that keep what they are set to, and UI items that
// the example clicks. Only the members that the game's scripts and the example call.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName;

	public void SetSprite (string name) { spriteName = name; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text;
}

public class tk2dUIItem : MonoBehaviour
{
	public event System.Action OnClick;

	// A click, as the example makes it.
	public virtual void Click ()
	{
		if (OnClick != null) OnClick();
	}
}

public class tk2dUIToggleButton : tk2dUIItem
{
	public bool IsOn;
	public event System.Action<tk2dUIToggleButton> OnToggle;

	public override void Click ()
	{
		IsOn = !IsOn;
		if (OnToggle != null) OnToggle(this);
		base.Click();
	}
}
