/*
 * Tests that drive the title's settings popup and language control, then check what follows in
 * Localization, the Managers fonts, the fullscreen setting and the input button icons. Each test
 * starts from the title and changes shared static state (Localization.language, Screen.fullScreen,
 * Gamepad.current), which its finally block puts back to English, fullscreen and no gamepad so
 * later tests start the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Settings: fullscreen, language, the settings popup, keyboard and gamepad navigation.</summary>
public class SettingsTests : GameTest
{
    /// <summary>
    /// Reads the title's private field by name, so a rename of that field breaks every test that
    /// uses this helper.
    /// </summary>
    static UILanguageControl LanguageControl(TitleView title) => GetField<UILanguageControl>(title, "_langueCon");

    [Fact]
    public void SettingsFromTheTitleSwitchLanguageAndFullscreenAndCancelReturnsToTheMenu()
    {
        // Scene content: the Managers prefab's title and body font for each of the five languages.
        var fonts = new List<Font>();
        // One font per language, five in all; the language order the test walks is English,
        // Korean, then three more, so fonts[3] is the one expected for Chinese (Simplified).
        for (int i = 0; i < 5; i++) fonts.Add(new Font { name = "font" + i });
        Managers prefab = Resources.Load<Managers>("Managers");
        SetField(prefab, "_ttfFonts", fonts);
        SetField(prefab, "_ttfTitleFonts", fonts);
        TitleView title = TitleWithMenu();
        Managers managers = Managers.Instance;
        // Read once and kept: each language switch swaps the first entry of this same asset's
        // fallback table, which the later asserts compare.
        var tmp = GetField<TMPro.TMP_FontAsset>(managers, "_tmp_fontContents");
        try
        {
            title.PopupSettings();
            Assert.True(SettingsPopup.Instance.IsOpened && !title.titleMenuSet.activeSelf);

            // From English one step lands on Korean; two right clicks then reach Chinese
            // (Simplified), index 3, and two more pass the fifth language and wrap to English.
            title.ChangeLanguage();
            Assert.Equal(("Korean", "Korean"), (Localization.language, GetField<UILabel>(LanguageControl(title), "_labelCurrentValue").text));
            LanguageControl(title).ClickBtnRight();
            LanguageControl(title).ClickBtnRight();
            Assert.Equal("Chinese (Simplified)", Localization.language);
            Assert.Equal((fonts[3], GetField<TMPro.TMP_FontAsset>(managers, "_tmp_fallbackFontSc")),
                (GetField<NGUIFont>(managers, "_fontContents").dynamicFont, tmp.fallbackFontAssetTable[0]));
            LanguageControl(title).ClickBtnRight();
            LanguageControl(title).ClickBtnRight();
            Assert.Equal("English", Localization.language);   // past the last it wraps to the first
            Assert.Same(GetField<TMPro.TMP_FontAsset>(managers, "_tmp_fallbackFontJp"), tmp.fallbackFontAssetTable[0]);

            var fullScreen = managers.SettingsProvider.Settings.GetBool(managers.FullScreenID);
            // Setting Screen directly stands for a change made outside the menu; after five frames
            // the stored setting must have followed it, and the reverse direction is checked with
            // SetValue.
            Screen.fullScreen = false;   // alt+Enter outside the menu
            EngineLoop.Run(5);
            Assert.False(fullScreen.GetValue());
            fullScreen.SetValue(true);
            Assert.True(Screen.fullScreen);

            OkCancelPopup.ShowOnlyConfirmBtn("t", "d", "ok");
            // Two Cancels: the first closes only the confirm popup on top, the second closes
            // settings and brings back the title menu in mode 1.
            Press("Cancel");   // closes only the question asked over the settings
            Assert.True(SettingsPopup.Instance.IsOpened);
            Press("Cancel");
            Assert.False(SettingsPopup.Instance.IsOpened);
            Assert.True(title.titleMenuSet.activeSelf);
            Assert.Equal(1, GetField<int>(title, "titleMenuMode"));
        }
        finally { Localization.language = "English"; Screen.fullScreen = true; }
    }

    [Fact]
    public void ArrowKeysStepTheLanguageOncePerFrameAndKeepTheHover()
    {
        GameObject control = LanguageControl(StartToTitle()).gameObject;
        try
        {
            UICamera.Notify(control, "OnNavigate", KeyCode.RightArrow);
            // Both events come in the same frame, so only one step is taken: English to Korean,
            // not two steps.
            UICamera.Notify(control, "OnNavigate", KeyCode.RightArrow);
            Assert.Equal("Korean", Localization.language);
            Assert.Same(control, UICamera.hoveredObject);
            // A frame passes between the left presses so each counts: Korean to English, then
            // wraps to Chinese (Traditional).
            EngineLoop.Step();
            UICamera.Notify(control, "OnNavigate", KeyCode.LeftArrow);
            EngineLoop.Step();
            UICamera.Notify(control, "OnNavigate", KeyCode.LeftArrow);
            Assert.Equal("Chinese (Traditional)", Localization.language);   // before the first comes the last
        }
        finally { Localization.language = "English"; }
    }

    [Theory]
    [InlineData(null, "keyboard_space", "esc", false)]
    [InlineData("DualSenseGamepadHID", "button_cross_bk", "button_circle", true)]
    [InlineData("XInputController", "button_a_bk", "button_b", true)]
    public void ButtonIconsFollowTheDeviceInUse(string gamepad, string submit, string cancel, bool cancelIsIcon)
    {
        StartToTitle();
        // The project's input actions (asset content): Submit and Cancel on the keyboard and the gamepad.
        InputActionMap ui = Managers.Instance.InputActions.FindActionMap("UI");
        // Bindings are added at runtime so GetImageName has a keyboard and a gamepad binding to
        // choose between for each action.
        ui.FindAction("Submit").AddBinding("<Keyboard>/enter");
        ui.FindAction("Submit").AddBinding("<Gamepad>/buttonSouth");
        ui.FindAction("Cancel").AddBinding("<Keyboard>/escape");
        ui.FindAction("Cancel").AddBinding("<Gamepad>/buttonEast");
        PlayerInput changed = null;
        // Captures the PlayerInput passed on a control scheme switch; the NotNull check below
        // proves the switch raised it.
        Managers.Instance.controlChangedAction = p => changed = p;
        try
        {
            if (gamepad != null)
            {
                Gamepad.current = new Gamepad(gamepad);
                Managers.Instance.GetComponent<PlayerInput>().SwitchCurrentControlScheme("Gamepad", Gamepad.current);
                Assert.NotNull(changed);
            }
            Assert.Equal(gamepad != null, Managers.Instance.IsCurrentDeviceGamepad);
            Assert.Equal((submit, true), DIInputKey.GetImageName("Submit", gamepad != null));
            // Submit expects true in every case; for Cancel the flag is false only for the
            // keyboard's esc.
            Assert.Equal((cancel, cancelIsIcon), DIInputKey.GetImageName("Cancel"));
        }
        finally { Gamepad.current = null; }
    }
}
