/*
 * Runs an end-of-day checkout popup with two visitor lists (mountain and seaside), a weather icon
 * strip and a day gauge. ShowCheckoutPopup resets both lists, fills in the title and weather, and
 * shows the window with the lists hidden. After 0.25 s the lists appear and OnSubmit is hooked to
 * the UI Submit action. The Next button or Submit calls OK, which plays both lists' exit
 * animations, and each one's completion calls Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Random = UnityEngine.Random;

public class InnCheckoutPopup : FunctionPopupBase
{
    static InnCheckoutPopup _instance = null;

    public static InnCheckoutPopup Instance
    {
        get
        {
            // The window is built from its prefab on first access, and that same object is
            // returned after that.
            if (_instance == null)
            {
                _instance = CreateWindow<InnCheckoutPopup>("Prefabs/UI/Popups/InnCheckoutPopup");
            }
            return _instance;
        }
    }

    [SerializeField]
    UILabel _title_textTitle;

    [SerializeField] private UICheckoutVisitorList _visitorListInForest;
    [SerializeField] private UICheckoutVisitorList _visitorListInSeaside;
    [SerializeField] private UISprite[] weatherIcons;
    [SerializeField] private UISprite todaySign;
    [SerializeField] private UISprite dayGauge;

    [SerializeField]
    private UIButton _close_button;
    [SerializeField]
    private UILabel _close_Text;
    
    [SerializeField] CheckoutPopupTooltip toolTip;
    
    Action _callbackClose;
    /// <summary>
    /// Close sets this so that a second completion callback cannot close the window again.
    /// ShowCheckoutPopup clears it.
    /// </summary>
    bool _flagIsActionNext = false;

    /// <summary>
    /// Outside free mode, both properties return the same DayCount. In free mode, the week-relative
    /// count drives the icons and the total count drives the title.
    /// </summary>
    private int CurDayOnWeek => !StageView.Instance.IsFreeMode? StageManager.Instance.DayCount : FM_StageManager.Instance.DayCountOnWeek;
    private int CurDayTotal => !StageView.Instance.IsFreeMode? StageManager.Instance.DayCount : FM_StageManager.Instance.DayCountTotal;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void InstantiateOnVisitorList()
    {
        gameObject.SetActive(false);
        _visitorListInForest.MakeCheckoutVistorInfosAndInitData(CampType.MOUNTAIN);
        _visitorListInSeaside.MakeCheckoutVistorInfosAndInitData(CampType.SEASIDE);
        for (int i = 0; i < weatherIcons.Length; i++)
        {
            // Icon i shows the weather for day CurDayOnWeek + i.
            weatherIcons[i].spriteName = WeatherManager.Instance.FindWeatherIconName(i + CurDayOnWeek);
        }
    }


    public void ShowCheckoutPopup(Action callback = null)
    {
        InitData();
        InitInfos();

        Show(null);
        _visitorListInForest.gameObject.SetActive(false);
        _visitorListInSeaside.gameObject.SetActive(false);

        StartCoroutine(PlayPopupAnim());
        _callbackClose = callback;
        _flagIsActionNext = false;
    }

    void InitInfos()
    {
        int dayCount = CurDayTotal;
        _title_textTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGE_CHECKOUT_TITLE", true), dayCount);

        _close_button.gameObject.SetActive(true);
        _close_Text.text = Localization.Get("STRSYS_UI_COMMON_NEXT", true);
        
        SetWeatherIcon(dayCount);
    }

    void InitData()
    {
        _visitorListInForest.Init();
        _visitorListInSeaside.Init();
    }
    
    void SetWeatherIcon(int day)
    {
        // The day maps to a slot in a five-day cycle, and day must be at least 1. For example, day
        // 7 gives index 1 and a gauge fill of 0.3, and day 5 gives index 4 and a fill of 0.9.
        var index = (day - 1) % 5;
        dayGauge.fillAmount = (float)index / 5 + 0.1f;
        for (int i = 0; i < weatherIcons.Length; i++)
        {
            Color color;
            // Earlier slots are faded, today's slot is solid, and later slots are half-transparent
            // white.
            if (i < index)
            {
                color = UIColor.DarkBrown;
                color.a = 0.2f;
            }
            else if (i == index)
            {
                color = UIColor.DarkBrown;
            }
            else
            {
                color = UIColor.White;
                color.a = 0.5f;
            }
            weatherIcons[i].color = color;
        }
        // This indexes weatherIcons by index, so the array needs at least five entries.
        todaySign.transform.localPosition = weatherIcons[index].transform.localPosition;
    }
    
    public void OK()
    {
        // Presses are ignored while either list is still animating. The button is hidden so that
        // it cannot be pressed twice.
        if (_visitorListInForest.IsCharactersMoving || _visitorListInSeaside.IsCharactersMoving)
            return;

        _close_button.gameObject.SetActive(false);

        _visitorListInForest.PlayCheckoutCharactersOut(() =>
        {
            Close(_callbackClose);
        });

        _visitorListInSeaside.PlayCheckoutCharactersOut(() =>
        {
            Close(_callbackClose);
        });
    }

    public override void Close(Action callback = null)
    {
        // Each list's exit callback calls Close. The call that finds a list still moving does
        // nothing, and after a successful call the flag blocks any repeat.
        if (_visitorListInForest.IsCharactersMoving || _visitorListInSeaside.IsCharactersMoving)
            return;
        if (_flagIsActionNext)
            return;

        // This undoes the subscription made in PlayPopupAnim.
        Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).performed -= OnSubmit;
        _visitorListInForest.ResetAllCheckoutCharacters();
        _visitorListInSeaside.ResetAllCheckoutCharacters();
        
        _flagIsActionNext = true;
        StartCoroutine(WaitAndClose(callback));
    }

    private IEnumerator WaitAndClose(Action callback)
    {
        yield return new WaitForSeconds(0.2f);
        base.Close(callback);
    }

    public void HideTooltip()
    {
        toolTip.Hide();
    }

    IEnumerator PlayPopupAnim()
    {
        yield return new WaitForSeconds(0.25f);
        _visitorListInForest.gameObject.SetActive(true);
        _visitorListInSeaside.gameObject.SetActive(true);
        // Submit is subscribed only once the lists are shown, so it cannot trigger OK during the
        // opening delay.
        Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).performed += OnSubmit;
    }
    
    private void OnSubmit(InputAction.CallbackContext context)
    {
        if (_visitorListInForest.IsCharactersMoving || _visitorListInSeaside.IsCharactersMoving)
            return;

        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm", 0f);
        OK();
    }
    
}
