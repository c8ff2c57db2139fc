/*
 * Shows timeline events as rows drawn from a fixed pool of five items, which Awake creates once
 * under a grid and every Show reuses. Each entry string is split on '/' into a title, an optional
 * worker-type number that picks the icon, and a cost. Show fills the first rows, hides the rest
 * and sets the background height from the entry count. It then positions the tooltip, limiting
 * sideways drift by half the UI root's manual width.
 */
using System.Collections.Generic;

public class TimelineToolTip : UnityEngine.MonoBehaviour
{
    public static TimelineToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                var result = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/UI/ToolTips/TimelineToolTip"), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
                result.transform.SetParent(PopupLayer.Instance.transform);
                result.transform.localScale = UnityEngine.Vector3.one;
                _instance = result.GetComponent<TimelineToolTip>();
            }

            return _instance;
        }
    }

    public TimelineToolTipEventItem _refListItem;
    public UISprite _tooltipBg;

    [UnityEngine.SerializeField]
    private UIGrid _grid;
    private List<TimelineToolTipEventItem> _eventLists = new List<TimelineToolTipEventItem>();
    /// <summary>
    /// Show indexes the pool directly, so a list must hold at most this many entries.
    /// </summary>
    private readonly int _maxItemNum = 5;

    private static TimelineToolTip _instance;

    private void Awake()
    {
        for (var i = 0; i < _maxItemNum; i++)
        {
            AddEventItem();
        }
    }

    public void Show(List<string> list, UnityEngine.Vector3 refPos)
    {
        for (var i = 0; i < list.Count; i++)
        {
            string[] elements = list[i].Split('/');
            string title = elements[0];
            string icon = "timeline_event_default";
            string func = "";
            // An entry without '/' keeps the default icon and no cost. Otherwise the second part
            // must parse as an integer worker type, and a wisp entry also needs a third part.
            if (elements.Length != 1)
            {
                int dyeType = int.Parse(elements[1]);
                icon = DICommonResourceNames.GetSpriteCommonIconName_WorkerType(dyeType);
                // The cost (third part) shows only for wisps, on the wisp-cost label.
                func = dyeType == (int)WorkerType.WISPIE ? elements[2] : "";
            }
            _eventLists[i].Init(title, icon, func);
        }
        // Pool rows beyond the entry count are hidden so that rows from an earlier, longer list do
        // not show.
        for (var i = list.Count; i < _maxItemNum; i++)
        {
            _eventLists[i].gameObject.SetActive(false);
        }

        // The height is one grid row per entry plus 20, so 3 entries with a cellHeight of 40 give
        // 140.
        _tooltipBg.height = list.Count * (int)_grid.cellHeight + 20;
        gameObject.SetActive(true);
        gameObject.transform.localPosition = CalculateTooltipPosition(refPos);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private UnityEngine.Vector3 CalculateTooltipPosition(UnityEngine.Vector3 refPos)
    {
        UnityEngine.Vector3 result;
        float tempX = 0;
        float tempY = -40f;

        UIRoot uiroot = UnityEngine.Object.FindObjectOfType<UIRoot>();
        if (uiroot == null)
        {
            UnityEngine.Debug.Log("Can't find UIRoot");
        }
        // Falls back to 1280 when the scene has no UIRoot.
        float popupLayerWidth = uiroot != null ? uiroot.manualWidth / 2 : 1280f;

        UnityEngine.Vector3 localPos = transform.InverseTransformVector(refPos);
        // Near either side edge the tooltip moves a quarter of its width toward the centre.
        if (localPos.x + _tooltipBg.width > popupLayerWidth)
        {
            tempX = -_tooltipBg.width / 4;
        }
        else if (localPos.x - _tooltipBg.width < -popupLayerWidth)
        {
            tempX = _tooltipBg.width / 4;
        }
        // The tooltip sits 40 below the point by default, or above it by the height plus 100 when
        // the point is lower than y = 200.
        if (localPos.y < 200f)
        {
            tempY = _tooltipBg.height + 100f;
        }
        result = new UnityEngine.Vector3(localPos.x + tempX, localPos.y + tempY, 0);

        return result;
    }

    private void AddEventItem()
    {
        TimelineToolTipEventItem item = UnityEngine.Object.Instantiate(_refListItem);
        item.transform.SetParent(_grid.transform);
        item.transform.localScale = UnityEngine.Vector3.one;
        // Rows stack downward one cell apart. The count is read before Add, so the third item sits
        // at -2 × cellHeight.
        item.transform.localPosition = new UnityEngine.Vector3(0, -_grid.cellHeight * _eventLists.Count, 0);
        item.gameObject.SetActive(true);
        _eventLists.Add(item);
    }

}
