using UnityEngine;

/// <summary>
/// Speech bubble of a simple dialogue line: the comment, the speaker's name and portrait. Info
/// lines show only the comment. An unfocused bubble stays on screen, faded.
/// </summary>
public class DialogueCommentSimple : MonoBehaviour
{
    [SerializeField] private UIWidget _widgetRoot;
    [SerializeField] private UILabel _labelComment;
    [SerializeField] private UILabel _labelActorName;
    [SerializeField] private UISprite _imgPortrait;
    [SerializeField] private GameObject _objInfoBg;
    [SerializeField] private float _alphaUnfocused = 0.5f;

    /// <summary>
    /// Position of this bubble in the popup's list.
    /// </summary>
    public int nIndex;

    private string _actorName;
    private bool _isInfo;
    private int _defaultFontSize;

    public string ActorName => _actorName;
    public bool IsInfo => _isInfo;

    /// <summary>
    /// A fontSize below 1 keeps the label's own size. Right-hand speakers have the portrait on the
    /// right side of the bubble.
    /// </summary>
    public void SetComment(string comment, string actorName, string portraitName, int fontSize, bool isRight, bool isInfo)
    {
        if (_defaultFontSize == 0)
            _defaultFontSize = _labelComment.fontSize;

        _actorName = actorName;
        _isInfo = isInfo;

        _labelComment.fontSize = fontSize > 0 ? fontSize : _defaultFontSize;
        _labelComment.text = comment;
        _labelActorName.text = actorName;
        _imgPortrait.spriteName = portraitName;

        var portraitPos = _imgPortrait.transform.localPosition;
        portraitPos.x = Mathf.Abs(portraitPos.x) * (isRight ? 1f : -1f);
        _imgPortrait.transform.localPosition = portraitPos;

        _labelActorName.gameObject.SetActive(!isInfo);
        _imgPortrait.gameObject.SetActive(!isInfo);
        _objInfoBg.SetActive(isInfo);

        gameObject.SetActive(true);
        SetFocused(true);
    }

    public void SetFocused(bool isFocused)
    {
        _widgetRoot.alpha = isFocused ? 1f : _alphaUnfocused;
    }

    public void HideComment()
    {
        gameObject.SetActive(false);
    }
}
