/*
 * Base for screens. Load runs OnLoad and then clears IsEntered. Enter runs OnEnter, initializes
 * mouse control for this ViewType and sets IsEntered. Quit runs OnQuit and clears IsEntered.
 */
using UnityEngine;

public abstract class ViewBase : MonoBehaviour
{
	public bool IsEntered;

	public abstract ViewType ViewType { get; }

	public abstract void OnLoad(int paramKeyInt = -1);

	public abstract void OnEnter();

	public abstract void OnQuit();

	public void Load(int paramKeyInt)
	{
		OnLoad(paramKeyInt);
		IsEntered = false;
	}

	public void Enter()
	{
		OnEnter();
		MouseControl.Instance.Init(ViewType);
		IsEntered = true;
	}

	public void Quit()
	{
		OnQuit();
		IsEntered = false;
	}
}
