/*
 * Resolves a UI input action to a button icon sprite name, or failing that a short text label, for
 * whichever device is active. GetImageName finds the action in the "UI" map and strips the device
 * prefix from its binding path. It then uses GetControllerType to choose the PlayStation or Xbox
 * table, or for keyboard reads the action's display string. Several lookup tables are tried in
 * turn. The returned bool is true when the name is a sprite and false when it is text or empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public static class DIInputKey
{
    /// <summary>
    /// Generic table keyed by short button or key names and by a few control paths. It is tried
    /// after the controller-specific tables miss, and for keyboard input.
    /// </summary>
    private static readonly Dictionary<string, string> _buttonIconMap = new()
    {
        {"A", "button_a"},
        {"B", "button_b"},
        {"X", "button_x"},
        {"Y", "button_y"},
        {"Cross", "button_cross" },
        {"Circle", "button_circle"},
        {"Square", "button_square" },
        {"Triangle", "button_triangle" },
        {"Start", "button_start"},
        {"Options", "button_options" },
        {"LB", "button_lb"},
        {"RB", "button_rb"},
        {"L1", "button_l1"},
        {"R1", "button_r1"},
        {"LT", "button_lt"},
        {"RT", "button_rt"},
        {"L2", "button_l2"},
        {"R2", "button_r2"},
        {"D-Pad", "button_dpad"},
        {"buttonNorth", "button_y"},
        {"buttonEast", "button_b"},
        {"buttonSouth", "button_a"},
        {"buttonWest", "button_x"},
        {"LeftStick", "button_leftstick"},
        {"RightStick", "button_rightstick_vertical"},
        {"LeftShoulder", "button_lb"},
        {"RightShoulder", "button_rb"},
        {"LeftTrigger", "button_lt"},
        {"RightTrigger", "button_rt"},
        {"Space", "keyboard_space" },
        {"Enter | Space", "keyboard_space" },
        {"Enter", "keyboard_space" },
    };

    /// <summary>
    /// Xbox glyphs keyed by the binding path left after its device prefix is stripped. Placeholder
    /// keys such as "{Submit}" resolve to face buttons.
    /// </summary>
    private static readonly Dictionary<string, string> _xboxButtonMap = new()
    {
        {"{Cancel}", "button_b"},
        {"{Submit}", "button_a"},
        {"{Menu}", "button_start"},
        {"buttonNorth", "button_y"},
        {"buttonEast", "button_b"},
        {"buttonSouth", "button_a"},
        {"buttonWest", "button_x"},
        {"leftStick", "button_leftstick"},
        {"rightStick", "button_rightstick_vertical"},
        {"leftShoulder", "button_lb"},
        {"rightShoulder", "button_rb"},
        {"leftTrigger", "button_lt"},
        {"rightTrigger", "button_rt"},
        {"Start", "button_start"},
    };

    /// <summary>
    /// Same keys as the Xbox table, resolved to PlayStation glyphs, so the same binding shows cross
    /// instead of a.
    /// </summary>
    private static readonly Dictionary<string, string> _psButtonMap = new()
    {
        {"{Cancel}", "button_circle"},
        {"{Submit}", "button_cross"},
        {"{Menu}", "button_options"},
        {"buttonNorth", "button_triangle"},
        {"buttonEast", "button_circle"},
        {"buttonSouth", "button_cross"},
        {"buttonWest", "button_square"},
        {"leftStick", "button_leftstick"},
        {"rightStick", "button_rightstick_vertical"},
        {"leftShoulder", "button_l1"},
        {"rightShoulder", "button_r1"},
        {"leftTrigger", "button_l2"},
        {"rightTrigger", "button_r2"},
        {"Options", "button_options"},
    };

    /// <summary>
    /// Text fallbacks for keys with no icon; a hit makes GetImageName return false so the caller
    /// shows text.
    /// </summary>
    private static readonly Dictionary<string, string> _buttonStringMap = new()
    {
        {"Escape", "esc" },
        {"Esc", "esc" },
        {"LeftShift", "Shift" },
        {"RightShift", "Shift" },
        {"ㅂ", "Q" },
        {"ㄷ", "E" },
        {"ㄹ", "F" },
        {"ㅍ", "V" },
        {"ㅋ", "Z" },
        {"ㄱ", "R" },
    };

    /// <summary>
    /// Device names, as returned by the manager, mapped to the glyph family to show; names not
    /// listed fall back to Xbox in GetControllerType.
    /// </summary>
    private static readonly Dictionary<string, GamePadControllerType> _gamePadMap = new()
    {
        // PS
        {"DualShock3GamepadHID", GamePadControllerType.PS_CONTROLLER },
        {"DualShock4GamepadHID", GamePadControllerType.PS_CONTROLLER },
        {"DualSenseGamepadHID", GamePadControllerType.PS_CONTROLLER },
        {"DualShock4GampadiOS", GamePadControllerType.PS_CONTROLLER },
        // XBox
        {"XInputController", GamePadControllerType.XBOX_CONTROLLER },
        {"XboxGamepadMacOS", GamePadControllerType.XBOX_CONTROLLER },
        {"XboxOneGampadMacOSWireless", GamePadControllerType.XBOX_CONTROLLER },
        {"XboxController", GamePadControllerType.XBOX_CONTROLLER },
        // Nintendo
        {"SwitchProControllerHID", GamePadControllerType.XBOX_CONTROLLER },
        // Steam Input
        {"k_ESteamInputType_PS4Controller", GamePadControllerType.PS_CONTROLLER },
        {"k_ESteamInputType_PS3Controller", GamePadControllerType.PS_CONTROLLER },
        {"k_ESteamInputType_PS5Controller", GamePadControllerType.PS_CONTROLLER },
        {"k_ESteamInputType_SteamController", GamePadControllerType.XBOX_CONTROLLER },
        {"k_ESteamInputType_XBox360Controller", GamePadControllerType.XBOX_CONTROLLER },
        {"k_ESteamInputType_XBoxOneController", GamePadControllerType.XBOX_CONTROLLER },
        {"k_ESteamInputType_GenericGamepad", GamePadControllerType.XBOX_CONTROLLER }
    };

    public static (string, bool) GetImageName(string actionName, bool lightmode = false)
    {
        // Only the "UI" action map is searched, so actions from other maps take the not-found path
        // below.
        var actionMap = Managers.Instance.InputActions.FindActionMap("UI");
        var action = actionMap.FindAction(actionName);
        if (action == null)
        {
            Debug.Log("Cannot find this action name '" + actionName + "'.");
            return ("", false);
        }

        // Yields only the part after the prefix, e.g. "<Gamepad>/buttonSouth" gives "buttonSouth".
        var bindingPath = GetBindingPathByControllerType(action, Managers.Instance.IsCurrentDeviceGamepad);

        GamePadControllerType controllerType = GetControllerType();
        // Use path and input device to select the input image.
        string sprite = "";
        switch (controllerType)
        {
            case GamePadControllerType.PS_CONTROLLER:
                // With a PS controller, "buttonSouth" gives "button_cross", or "button_cross_bk"
                // in lightmode.
                if (_psButtonMap.TryGetValue(bindingPath, out var psmapping))
                {
                    sprite = psmapping;
                    if (lightmode)
                        sprite += "_bk";
                    return (sprite, true);
                }
                // On a miss sprite stays empty, so the generic icon and text lookups below can
                // only match through the controls loop.
                break;
            case GamePadControllerType.XBOX_CONTROLLER:
                if (_xboxButtonMap.TryGetValue(bindingPath, out var xboxmapping))
                {
                    sprite = xboxmapping;
                    if (lightmode)
                        sprite += "_bk";
                    return (sprite, true);
                }
                break;
            case GamePadControllerType.NONE:
                sprite = action.GetBindingDisplayString();
                // Keeps the first space-separated word of the display string, e.g. "Space" from a
                // multi-word string.
                sprite = sprite.Split(' ')[0];
                break;
        }

        if (_buttonIconMap.TryGetValue(sprite, out var mapping))
        {
            if (lightmode)
                mapping += "_bk";
            return (mapping, true);
        }

        // Last icon attempt: each bound control's full path is tried as a key. Unlike the other
        // hits, this one never gets the lightmode "_bk" suffix.
        foreach (var cont in action.controls)
        {
            var str = cont.path;
            if (_buttonIconMap.TryGetValue(str, out var value))
                return (value, true);
        }
        if (_buttonStringMap.TryGetValue(sprite, out var mapping2))
        {
            return (mapping2, false);
        }

        return ("", false);
    }

    public static GamePadControllerType GetControllerType()
    {
        // The name is read before the gamepad check, so it is fetched even when the result is
        // NONE.
        string controllerName = Managers.Instance.GetCurrentControllerName();
        if (!Managers.Instance.IsCurrentDeviceGamepad)
            return GamePadControllerType.NONE;

        GamePadControllerType ret;
        if (_gamePadMap.TryGetValue(controllerName, out ret))
            return ret;
        // Any gamepad whose name is not in the table is shown with Xbox glyphs.
        return GamePadControllerType.XBOX_CONTROLLER;
    }

    private static string GetBindingPathByControllerType(InputAction action, bool isGamePad)
    {
        var bindingPath = "";
        // Every binding is visited and each match overwrites bindingPath, so the last matching
        // binding wins; with no match the result is empty.
        foreach (var binding in action.bindings)
        {
            // Contains tests anywhere in the path, but Substring always drops the prefix's length
            // from the start, so this assumes the prefix leads the path.
            if (binding.path.Contains("*/"))
            {
                var length = "*/".Length;
                bindingPath = binding.path.Substring(length, binding.path.Length - length);
            }

            if (isGamePad)
            {
                if (binding.path.Contains("<Gamepad>/"))
                {
                    var length = "<Gamepad>/".Length;
                    bindingPath = binding.path.Substring(length, binding.path.Length - length);
                }
            }
            else
            {
                if (binding.path.Contains("<Keyboard>/"))
                {
                    var length = "<Keyboard>/".Length;
                    bindingPath = binding.path.Substring(length, binding.path.Length - length);
                }
            }
        }
        return bindingPath;
    }
}
