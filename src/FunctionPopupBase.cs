/*
 * A base for popups that share one static list of shown popups and an event raised whenever that
 * list changes. CreateWindow hides every listed popup, instantiates the prefab under the popup
 * layer and returns its component. Show and ShowWithoutBlur add the popup unless one with the same
 * name is already listed, raise the event and activate it. Show also stores the close callback and
 * turns on blur. Close runs the caller's callback, then the stored one, deactivates the popup,
 * removes it from the list and raises the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FunctionPopupBase : MonoBehaviour
{
	public delegate void ListChange();
	public static event ListChange OnListChange;

	private static List<FunctionPopupBase> _popups = new List<FunctionPopupBase>();
	public static List<FunctionPopupBase> Popups
	{
		get
		{
			return _popups;
		}
	}

	private Action _closeCallback;

	public bool IsOpened
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	public FunctionPopupBase LastPopup
	{
		get
		{
			// Returns the most recently added popup, or null when the list is empty.
			if (_popups.Count <= 0)
			{
				return null;
			}

			return _popups[_popups.Count - 1];
		}
	}

	/// <summary>
	/// 팝업 생성 후 팝업 컴포넌트 리턴
	/// </summary>
	public static T CreateWindow<T>(string path, Action closeCallback = null) where T : FunctionPopupBase
	{
		GameObject resource = Resources.Load<GameObject>(path);
		if (resource == null)
		{
			// default(T) is null here, so callers get null when the path loads nothing.
			return default(T);
		}

		return CreateWindow<T>(resource, closeCallback);
	}

	/// <summary>
	/// 팝업 생성 후 팝업 컴포넌트 리턴
	/// </summary>
	public static T CreateWindow<T>(GameObject prefab, Action closeCallback) where T : FunctionPopupBase
	{
		foreach (FunctionPopupBase openedPopup in _popups)
		{
			if (openedPopup == null)
			{
				continue;
			}

			openedPopup.gameObject.SetActive(false);
		}

		GameObject popupObject = Instantiate(prefab);
		T popup = popupObject.GetComponent<T>();
		popupObject.transform.SetParent(PopupLayer.Instance.transform);
		popupObject.transform.localPosition = Vector3.zero;
		popupObject.transform.localScale = Vector3.one;
		// Show later replaces this callback with its own argument, even when that argument is
		// null.
		popup._closeCallback = closeCallback;
		return popup;
	}

	public static void CleanUpNeedlessPopups()
	{
		// Walks backward because the base Close removes each popup from the list, which would
		// otherwise shift entries not yet visited.
		for (int i = _popups.Count - 1;i >= 0; i--)
		{
			_popups[i].Close();
		}
	}

	public virtual void Show(Action callback = null)
	{
		bool dontAdd = false;
		foreach (FunctionPopupBase popup in _popups)
		{
			// Matching is by GameObject name, so a second popup with the same name is shown but
			// not listed again. The event is raised either way.
			if (name == popup.name)
			{
				dontAdd = true;
			}
		}

		if (!dontAdd)
		{
			_popups.Add(this);
		}

		if (OnListChange != null)
		{
			OnListChange();
		}

		gameObject.SetActive(true);

		_closeCallback = callback;

		if(PostProcessingController.Instance != null)
		{
			PostProcessingController.Instance.TurnOnBlur(0.8f);
		}
	}

	public virtual void ShowWithoutBlur(Action callback = null)
	{
		bool dontAdd = false;
		foreach (FunctionPopupBase popup in _popups)
		{
			if (name == popup.name)
			{
				dontAdd = true;
			}
		}

		if (!dontAdd)
		{
			_popups.Add(this);
		}

		if (OnListChange != null)
		{
			OnListChange();
		}

		gameObject.SetActive(true);
	}

	public virtual void Close(Action callback = null)
	{
		// Removal happens later in DoCallback, so the count still includes this popup if it is
		// listed. Blur is turned off when one or no entries remain.
		if (PostProcessingController.Instance != null && _popups.Count <= 1)
		{
			PostProcessingController.Instance.TurnOffBlur();
		}

		if (callback != null)
		{
			callback();
		}

		DoCallback();
	}

	private void DoCallback()
	{
		if (_closeCallback != null)
		{
			_closeCallback();
		}

		_closeCallback = null;

		gameObject.SetActive(false);

		_popups.Remove(this);

		if (OnListChange != null)
		{
			OnListChange();
		}
	}
}
