/*
 * Shows the current localization language in a label and lets the player cycle through the known
 * languages with the left and right buttons or with the arrow keys. RefreshLanguage copies
 * Localization.knownLanguages into a local list and reads the active language back into the label
 * and index; it runs once in Awake and again on every Localization.onLocalize event, which is
 * subscribed in Awake and removed in OnDestroy. ChangeLanguage steps the index with wraparound,
 * assigns Localization.language, updates the label and then runs the onChange delegates. The hover
 * look (centered white text or left-aligned brown text) is set by the hover callbacks and by a
 * per-frame mouse raycast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
 
public class UILanguageControl : UIButtonCallbackController
{
    [SerializeField]
    private UILabel _labelCurrentValue;
    [SerializeField]
    private UIButton _buttonLeft;
    [SerializeField]
    private UIButton _buttonRight;
    [SerializeField] private GameObject _btnHover;

    private List<string> _strLangList = new List<string>();
    private int _currentLangIndex;
    private Collider _collider;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private void Awake()
    {
        _collider = GetComponent<BoxCollider>();

        RefreshLanguage();

        SetCallbackHover(() =>
        {
            SetState(true);
        });
        SetCallbackMouseOut(() =>
        {
            SetState(false);
        });

        Localization.onLocalize += RefreshLanguage;
    }

    private void OnDestroy()
    {
        Localization.onLocalize -= RefreshLanguage;
    }

    private void OnClick()
    {
    }

    private void SetValue(string langName)
    {
        _labelCurrentValue.text = langName;        
    }

    private void SetState(bool isMouseOver)
    {
        _btnHover.SetActive(isMouseOver);

        if (isMouseOver) {
            _labelCurrentValue.alignment = NGUIText.Alignment.Center;
            _labelCurrentValue.color = UIColor.White;
        }
        else {
            _labelCurrentValue.alignment = NGUIText.Alignment.Left;
            _labelCurrentValue.color = UIColor.Brown600;
        }
    }

	public void RefreshLanguage()
	{
		if (_strLangList != null && Localization.knownLanguages != null)
		{
            _strLangList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				_strLangList.Add(Localization.knownLanguages[i]);
			}

			string str = Localization.language;
			SetValue(str);
			// IndexOf gives -1 when the active language is not in the list, so the next right step
			// lands on index 0.
			_currentLangIndex = _strLangList.IndexOf(str);
		}
	}

	public void ClickBtnLeft()
	{
        ChangeLanguage(-1);
	}

    public void ClickBtnRight()
    {
        ChangeLanguage(1);
    }

	public GameObject GetLeft()
	{
		ClickBtnLeft();
        return this.gameObject;
	}

	public GameObject GetRight()
	{
		ClickBtnRight();
        return this.gameObject;
	}

	private void ChangeLanguage(int diff)
	{
		// Moving right past the end wraps to 0 through the modulo, but C# keeps the sign, so
		// moving left from 0 gives -1 and the check below maps it to the last entry. With three
		// languages: 2 + 1 = 3 % 3 = 0, and 0 - 1 = -1, which becomes 2.
		_currentLangIndex = (_currentLangIndex + diff) % _strLangList.Count;
		if (_currentLangIndex < 0)
		{
			_currentLangIndex = _strLangList.Count - 1;
		}

        Localization.language = _strLangList[_currentLangIndex];
		SetValue(_strLangList[_currentLangIndex]);

		EventDelegate.Execute(this.onChange);
	}

	void Update()
	{
		// Only in the mouse scheme, the ray from the mouse position turns hover on when its first
		// hit is this control's collider; this code never turns hover off, which is left to the
		// mouse-out callback.
		if (UICamera.currentScheme == UICamera.ControlScheme.Mouse) {
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Mouse.current.position.ReadValue());
			RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if (hit.collider != null) {
				if (hit.collider == _collider) {
					SetState(true);
				}
			}
		}
	}

    /// <summary>
    /// Static, so it is shared by every instance: only the first OnNavigate call in a frame changes
    /// the language, and any later call in the same frame returns early.
    /// </summary>
    public static int mLastFrame;

	public virtual void OnNavigate(KeyCode key)
	{
		if (mLastFrame == Time.frameCount)
		{
			return;
		}
		mLastFrame = Time.frameCount;
		GameObject hoverTarget = null;

        switch (key) {
            case KeyCode.RightArrow:
                hoverTarget = GetRight();
                break;
            case KeyCode.LeftArrow:
                hoverTarget = GetLeft();
			    break;
            default:
                break;
        }

		if (hoverTarget != null)
		{
			// GetLeft and GetRight change the language and return this object, which then becomes
			// the hovered object so the highlight stays on this control.
			UICamera.hoveredObject = hoverTarget;
		}
	}
}
