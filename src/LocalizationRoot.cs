/*
 * Keeps a static reference to the transform of whichever object last ran Awake, and broadcasts a
 * named message to it and its descendants, skipping objects without a matching method.
 */
using UnityEngine;

/// <summary>
/// Root object that broadcasts messages to all of its children.
/// </summary>

public class LocaLizationRoot : MonoBehaviour
{
	public static Transform _transform;

	void Awake ()
	{
		_transform = transform;
	}

	public static void Broadcast(string funcName)
	{
		_transform.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	public static void Broadcast(string funcName, object param)
	{
		// A null parameter is only logged, and nothing is broadcast.
		if (param == null)
		{
			Debug.LogError("SendMessage is bugged when you try to pass 'null' in the parameter field. It behaves as if no parameter was specified.");
		}
		else if (_transform != null)
		{
			_transform.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
