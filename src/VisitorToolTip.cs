/// <summary>
/// Shows a visitor's name, camp-coloured doubt and fame icons and a row of signed values, created
/// on first access from a prefab under the popup layer. Show fills the fields, activates the object
/// and places it using the background size the prefab already has. While active, Update hides the
/// tooltip whenever the UI map's AnyKey action is pressed.
/// </summary>
public class VisitorToolTip : UnityEngine.MonoBehaviour
{
    public static VisitorToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                var result = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/UI/ToolTips/VisitorToolTip"), UnityEngine.Vector3.zero,
                                                            UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
                result.transform.SetParent(PopupLayer.Instance.transform);
                // The scale is reset after reparenting because SetParent keeps the world scale by
                // default.
                result.transform.localScale = UnityEngine.Vector3.one;
                _instance = result.GetComponent<VisitorToolTip>();
            }
            return _instance;
        }
    }

    [UnityEngine.SerializeField]
    private UILabel _textName;
    [UnityEngine.SerializeField]
    private UILabel[] _textVars;
    [UnityEngine.SerializeField]
    private UISprite _imgDoubt;
    [UnityEngine.SerializeField]
    private UISprite _imgFame;
    [UnityEngine.SerializeField]
    private UISprite _bgImg;

    private static VisitorToolTip _instance;

    public void Show(CharacterInStage visitor, int[] values, UnityEngine.Vector3 refPos)
    {
        _textName.text = visitor.CharName;
        // Index 0 serves the SEASIDE camp and index 1 every other camp, for both icon arrays.
        _imgDoubt.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[visitor.Camp == CampType.SEASIDE ? 0 : 1];
        _imgFame.spriteName = DICommonResourceNames.SpriteName_FameIcon_Color[visitor.Camp == CampType.SEASIDE ? 0 : 1];

        // The values array needs at least one entry per label, and each entry is formatted by
        // TextEffect.AddPlusSign.
        for (int i = 0; i < _textVars.Length; i++)
        {
            _textVars[i].text = TextEffect.AddPlusSign(values[i]);
        }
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
        float tempY = -32f;

        int tooltipBgWidth = _bgImg.width;
        int tooltipBgHeight = _bgImg.height;
        UnityEngine.Vector3 localPos = transform.InverseTransformVector(refPos);
        // Near either side edge the tooltip moves a quarter of its width toward the centre, so a
        // width of 200 shifts it by 50.
        if (localPos.x + tooltipBgWidth > 1280f)
        {
            tempX = -tooltipBgWidth / 4;
        }
        else if (localPos.x - tooltipBgWidth < -1280f)
        {
            tempX = tooltipBgWidth / 4;
        }

        // The tooltip sits 32 below the point, or above it by the height plus 32 when the point is
        // lower than y = 200.
        if (localPos.y < 200f)
        {
            tempY = tooltipBgHeight + 32f;
        }
        result = new UnityEngine.Vector3(localPos.x + tempX, localPos.y + tempY, 0);

        return result;
    }
}
