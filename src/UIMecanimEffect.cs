/*
 * Base for Animator-driven effects: OnFinished runs the stored callback once, then clears it.
 */
using UnityEngine;

public class UIMecanimEffect : MonoBehaviour
{
	protected System.Action _callback;

	public virtual void OnFinished()
	{
		_callback?.Invoke();
		_callback = null;
	}
}
