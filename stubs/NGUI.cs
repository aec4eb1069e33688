// Stand-in for NGUI's tweens. There is no renderer, so nothing is animated: a play ends at once, sets
// UITweener.current and sends callWhenFinished to eventReceiver, as NGUI does when a tween has finished.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;

	public void PlayForward () { Finish(); }

	public void PlayReverse () { Finish(); }

	public void ResetToBeginning () { }

	void Finish ()
	{
		current = this;
		if (eventReceiver != null) eventReceiver.SendMessage(callWhenFinished, null, SendMessageOptions.DontRequireReceiver);
	}
}

public class TweenPosition : UITweener { }

public class TweenScale2dtk : UITweener
{
	public Vector3 from;
	public Vector3 to;
}

public class TweenAlphatk2d : UITweener { }
