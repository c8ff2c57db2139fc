using UnityEngine;
using System;

namespace AnimationOrTween
{
    /// <summary>
    /// Tween animation direction.
    /// </summary>
    [DoNotObfuscateNGUI]
    public enum Direction
    {
        /// Animating back towards the beginning.
        Reverse = -1,
        /// Animation was already at the beginning, now it's animating towards the end.
        Toggle = 0,
        /// Animating towards the end.
        Forward = 1,
    }

    /// <summary>
    /// Conditional operation that can be used for disabling elements when their reverse tweens finish.
    /// </summary>
    [DoNotObfuscateNGUI]
    public enum DisableCondition
    {
        /// Conditionally disable when the object is animated backwards.
        /// When this value is used, the object will be disabled at the end of the reverse animation.
        DisableAfterReverse = -1,
        /// Do not perform any operation on the object that was animated.
        DoNotDisable = 0,
        /// Conditionally disable when the object is animated forwards.
        /// When this value is used, the object will be disabled at the end of the forward animation.
        DisableAfterForward = 1,
    }

    /// <summary>
    ///  Conditional operation that can be used to enable elements conditionally on tween finished and upon activation
    /// </summary>
    [DoNotObfuscateNGUI]
    public enum EnableCondition
    {
        // This value is higher to the previous System.Boolean behavior (true = 1)
        // Existing code in user projects will have to be changed to a new value thus it's strongly advised to
        // use values which are different from zero (such as boolean 1 before)
        /// <summary>
        ///  Conditionally enable but only if the state matches the activation condition.
        /// </summary>
        DoNothing = 0,
        /// <summary>
        ///  Conditionally enable when the object activated, unconditionally play animation.
        /// </summary>
        EnableThenPlay = 1,
        /// <summary>
        /// Ignore the disabled state and set it back to Play mode
        /// </summary>
        IgnoreDisabledState = 2,
    }

    /// <summary>
    /// Triggers that cause Tween animations.
    /// </summary>
    [DoNotObfuscateNGUI]
    public enum Trigger
    {
        /// Play the animation when the object receives an 'OnClick' notification.
        OnClick,

        /// Play the animation when the object receives an 'OnHover' notification (mouse feedback).
        /// Note that (bool) parameter indicates whether the mouse cursor is hovering over the object or not.
        OnHover,

        /// Play the animation when the object receives an 'OnPress' notification (touch event).
        /// Note that (bool) parameter indicates whether the press is held (the finger/button is down) or not (up).
        OnPress,

        /// Fire when OnHover(true) is called.
        OnHoverTrue,
        /// Fire when OnHover(false) is called.
        OnHoverFalse,
        /// Fire when OnPress(true) is called.
        OnPressTrue,
        /// Fire when OnPress(false) is called.
        OnPressFalse,

        /// Play the animation when the object receives an 'OnActivate' notification.
        OnActivate,
        /// Fire when OnActivate(true) is called.
        OnActivateTrue,
        /// Fire when OnActivate(false) is called.
        OnActivateFalse,

        /// Play the animation when the object receives an 'OnDoubleClick' notification.
        OnDoubleClick,

        /// Play the animation when the object receives an 'OnSelect' notification.
        OnSelect,
        /// Fire when OnSelect(true) is called.
        OnSelectTrue,
        /// Fire when OnSelect(false) is called.
        OnSelectFalse,

        /// Manual trigger, must be called by other scripts.
        /// <example> uiSpring.Play(); </example>
        Manual,
    }
}
