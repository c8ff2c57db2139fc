/*
 * Persistent singleton holding app-wide services. It swaps NGUI and TextMesh Pro fonts to match
 * the current localization language, keeps a fullscreen setting in step with the real screen state
 * and exposes the PlayerInput actions and control scheme. It also turns the Steamworks object on
 * or off and shows ES3 exceptions in a popup. OnDestroy removes the two static handlers that Start
 * adds.
 */
using HeathenEngineering.SteamworksIntegration;
using Kamgam.SettingsGenerator;
using MoreMountains.Feedbacks;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class Managers : MonoBehaviour
{
    public static Managers Instance;

    [SerializeField] private NGUIFont _fontTitle;
    [SerializeField] private NGUIFont _fontContents;

    [SerializeField] private TMP_FontAsset _tmp_fontContents;
    [SerializeField] private TMP_FontAsset _tmp_fallbackFontJp;
    [SerializeField] private TMP_FontAsset _tmp_fallbackFontSc;
    [SerializeField] private TMP_FontAsset _tmp_fallbackFontTc;

    [SerializeField] private List<Font> _ttfTitleFonts = new List<Font>();
    [SerializeField] private List<Font> _ttfFonts = new List<Font>();

    [SerializeField] private SteamworksCreator _steamworksCreator;

    [Tooltip("Fullscreen Mode should be checked and set automatically when alt+Enter(or cmd+F) is executed.")]
    public SettingsProvider SettingsProvider;
    public string FullScreenID;
    private InputActionAsset _inputActions;
    public InputActionAsset InputActions
    {
        get
        {
            return _inputActions;
        }
    }

    public bool IsCurrentDeviceGamepad
    {
        get
        {
            // True only for the control schemes named Gamepad or Joystick; any other scheme counts
            // as not a gamepad.
            return GetComponent<PlayerInput>().currentControlScheme == "Gamepad" || GetComponent<PlayerInput>().currentControlScheme == "Joystick";
        }
    }
    public System.Action<PlayerInput> controlChangedAction;
    [NonSerialized]
    public FullScreenConnection Connection;

    private void Awake()
    {
        // A second instance destroys its own object, so only the first one survives scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);

        SetFont();
        // SetFont runs again whenever the language changes; OnDestroy removes this handler so a
        // destroyed instance is no longer called.
        Localization.onLocalize += SetFont;
        var fullScreen = SettingsProvider.Settings.GetOrCreateBool(FullScreenID);
        // Reuses an existing connection, so a repeated start does not attach a second
        // FullScreenConnection to the same setting.
        if (!fullScreen.HasConnection())
        {
            Connection = new FullScreenConnection();
            fullScreen.SetConnection(Connection);
        }
        else
        {
            Connection = fullScreen.GetConnection() as FullScreenConnection;
        }

        _inputActions = GetComponent<PlayerInput>().actions;
        _steamworksCreator.gameObject.SetActive(DIConstants.UseSteamworks);

        ES3Internal.ES3DisplayMsgToUser.OnES3Exception += ShowErrorMsg;
    }

    private void SetFont()
    {
        // An unknown language gives -1 from IndexOf, which would fail the list index; it and indexes
        // past the font list fall back to 0.
        int languageIndex = Array.IndexOf(Localization.knownLanguages, Localization.language);
        if (languageIndex < 0 || languageIndex >= _ttfFonts.Count) languageIndex = 0;

        _fontTitle.dynamicFont = _ttfTitleFonts[languageIndex];
        _fontContents.dynamicFont = _ttfFonts[languageIndex];

        // Index 3 picks the Sc fallback asset and 4 the Tc asset. Every other index, including the
        // fallback 0, picks the Jp asset. Only slot 0 of the fallback table is replaced.
        switch (languageIndex) {
            case 3: _tmp_fontContents.fallbackFontAssetTable[0] = _tmp_fallbackFontSc; break;
            case 4: _tmp_fontContents.fallbackFontAssetTable[0] = _tmp_fallbackFontTc; break;
            default: _tmp_fontContents.fallbackFontAssetTable[0] = _tmp_fallbackFontJp; break;
        }
    }

    private void OnDestroy()
    {
        Localization.onLocalize -= SetFont;
        ES3Internal.ES3DisplayMsgToUser.OnES3Exception -= ShowErrorMsg;
    }

    private void FixedUpdate()
    {
        // Polls every fixed step, so a fullscreen toggle that bypasses the settings UI still
        // reaches the stored setting.
        CheckValueChanged(Screen.fullScreen);
    }

    private void CheckValueChanged(bool value)
    {
        var setting = SettingsProvider.Settings.GetBool(FullScreenID);
        // Returns early when the setting already matches, so the setter runs only on an actual
        // change.
        if (setting.GetValue() == value)
        {
            return;
        }
        Debug.Log("Change Full Screen");
        setting?.SetValue(value, true);
    }

    private void OnControlsChanged(PlayerInput input)
    {
        // Refreshes Steam input when its manager exists, then forwards the PlayerInput to the
        // controlChangedAction subscribers.
        if (SteamInputManager.current != null)
        {
            SteamInputManager.current.RefreshNow();
        }
        controlChangedAction?.Invoke(input);
    }

    public string GetCurrentControllerName()
    {
        // Prefers the Steam Input controller type. It falls back to the gamepad name only when a
        // gamepad is present and the active scheme is Gamepad or Joystick; otherwise it returns an
        // empty string.
        string steamInputName = SteamInputManager.GetSteamInputControllerType();
        if (steamInputName != "")
        {
            return steamInputName;
        }

        if (Gamepad.current != null)
        {
            if (GetComponent<PlayerInput>().currentControlScheme == "Gamepad" || GetComponent<PlayerInput>().currentControlScheme == "Joystick")
            {
                return Gamepad.current.name;
            }
        }
        return "";
    }

    public void ShowErrorMsg(Exception e)
    {
        // The popup has only a confirm button and its callback does nothing, so the exception
        // message is shown to the user and not rethrown.
        OkCancelPopup.ShowOnlyConfirmBtn("Error", e.Message, Localization.Get("STRSYS_UI_COMMON_OK"), (PopupResultType doneResult) =>
        {
            return;
        });
    }
}
