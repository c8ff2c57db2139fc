/*
 * A scene component that registers itself as Instance in Awake and shows or hides its own
 * GameObject. Instance is null until that Awake runs.
 */
using UnityEngine;

public class PrologueList : MonoBehaviour
{
	private static PrologueList _instance;
	public static PrologueList Instance { get { return _instance; } }
	private void Awake()
	{
		_instance = this;
	}

	public void SetActiveFalse()
	{
		gameObject.SetActive(false);
	}

	public void SetActiveTrue()
	{
		gameObject.SetActive(true);
	}
}
