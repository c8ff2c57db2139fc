
/// <summary>
/// Shows a single text tooltip, created on first access from a prefab under the popup layer and
/// reused afterwards. Show fills the label, sizes the background sprite around the text, activates
/// the object and only then places it, because positioning reads the background's finished width
/// and height. While active, Update hides the tooltip whenever the UI map's AnyKey action is
/// pressed.
/// </summary>
public class CommonToolTip : UnityEngine.MonoBehaviour
{
    public static CommonToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                var result = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/UI/ToolTips/CommonToolTip"), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
                result.transform.SetParent(PopupLayer.Instance.transform);
                // SetParent keeps the world transform by default, so the scale is set back to one
                // after reparenting.
                result.transform.localScale = UnityEngine.Vector3.one;
                _instance = result.GetComponent<CommonToolTip>();
            }

            return _instance;
        }
    }

    public TMPro.TMP_Text nameLabel;
    public UISprite bgImg;

    private string defaultTextColor;
    private static CommonToolTip _instance;

    private void Awake()
    {
    }

    public void Show(string descText, UnityEngine.Vector3 refPos)
    {
        // Turns literal backslash-n pairs in the text into real line breaks.
        descText = descText.Replace("\\n", "\n");
        if (nameLabel != null)
        {
            nameLabel.text = descText;
        }

        // When the label rect is wider than the text, the background fits the text plus 40 and the
        // text is centred. For example, a 400 rect with 250 of text gives a 290-wide background.
        // Otherwise the rect width plus 40 is used and the text is left-aligned.
        if (nameLabel.rectTransform.sizeDelta.x > nameLabel.preferredWidth)
        {
            bgImg.width = (int)nameLabel.preferredWidth + 40;
            nameLabel.alignment = TMPro.TextAlignmentOptions.Center;
        }
        else
        {
            bgImg.width = (int)nameLabel.rectTransform.sizeDelta.x + 40;
            nameLabel.alignment = TMPro.TextAlignmentOptions.Left;
        }

        bgImg.height = (int)nameLabel.preferredHeight + 36;
        gameObject.SetActive(true);
        gameObject.transform.localPosition = CalculateTooltipPosition(refPos);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").IsPressed())
        {
            Hide();
        }
    }

    private UnityEngine.Vector3 CalculateTooltipPosition(UnityEngine.Vector3 refPos)
    {
        UnityEngine.Vector3 result;
        float tempX = 0;
        float tempY = -48f;

        var tooltipBgWidth = bgImg.width;
        var tooltipBgHeight = bgImg.height;
        // InverseTransformVector applies only this transform's rotation and scale, not its
        // position, to refPos.
        UnityEngine.Vector3 localPos = transform.InverseTransformVector(refPos);
        // Near the right edge the tooltip shifts left by half its width less 24, using integer
        // division, so a width of 300 gives -126. Near the left edge it shifts right by the same
        // amount.
        if (localPos.x + tooltipBgWidth > 1280f)
        {
            tempX = -tooltipBgWidth / 2 + 24;
        }
        else if (localPos.x - tooltipBgWidth < -1280f)
        {
            tempX = tooltipBgWidth / 2 - 24;
        }

        // The tooltip sits 48 below the point by default. When the point is lower than y = 200, it
        // moves above the point by the background height plus 48.
        if (localPos.y < 200f)
        {
            tempY = tooltipBgHeight + 48f;
        }
        result = new UnityEngine.Vector3(localPos.x + tempX, localPos.y + tempY, 0);

        return result;
    }
}
