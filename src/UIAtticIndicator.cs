/*
 * Shows a bubble indicator for one attic object and forwards hover and press on it to that object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAtticIndicator : MonoBehaviour
{
    [SerializeField] private UISprite _imgBubble;

    private AtticObject _refObj;

    public void InitIndicator(AtticObject atticObject)
    {
        switch (atticObject.ObjectType)
        {
            case AtticObjectType.OBJECT:
                // OBJECT entries get the collection bubble; every other type, including wisps,
                // gets the dialogue bubble.
                _imgBubble.spriteName = "attic_ui_indicator_collection";
                break;
            default:
                _imgBubble.spriteName = "attic_ui_indicator_diag";
                break;
        }
        _refObj = atticObject;
    }

    public void SetFocus(bool isFocus)
    {
        if (isFocus)
        {
            var tween = GetComponent<TweenScale>();
            if (tween != null)
            {
                // Focus plays the scale tween backward and unfocus plays it forward; without a
                // TweenScale component nothing happens.
                tween.PlayReverse();
            }
        }
        else
        {
            var tween = GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.PlayForward();
            }
        }
    }

    public void OnHover(bool isHover)
    {
        if (isHover)
        {
            _refObj.OnFocus(false);
        }
        else
        {
            _refObj.OnUnfocus();
        }
    }

    public void OnPress(bool isPress)
    {
        // Acts on the press, not the release, and only after InitIndicator has set the object.
        if (isPress && _refObj != null)
        {
            _refObj.PlayAction();
        }
    }
}
