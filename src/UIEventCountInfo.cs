using UnityEngine;

/// <summary>
/// Stage counter of one count-driven event (simple events, black market or battles), kept up to
/// date through its controller's onCountChanged.
/// </summary>
public class UIEventCountInfo : MonoBehaviour
{
    private enum CounterKind
    {
        SimpleEvent,
        BlackMarket,
        BattleCount,
    }

    [SerializeField] private CounterKind _counter;
    [SerializeField] private bool _hideInFreeMode;
    [SerializeField] private UILabel _labelCount;
    [SerializeField] private UILabel _labelMax;

    public void Init(bool isFreeMode)
    {
        bool isShown = !(isFreeMode && _hideInFreeMode);
        gameObject.SetActive(isShown);
        if (!isShown) return;

        CountEventController controller = FindController();
        if (controller == null) return;

        _labelMax.text = controller.MAX_NUMBER.ToString();
        controller.onCountChanged -= ShowCount;
        controller.onCountChanged += ShowCount;
        controller.UpdateUI();
    }

    private CountEventController FindController()
    {
        switch (_counter)
        {
            case CounterKind.SimpleEvent: return InnManagerOnStage.Instance.SimpleEventCon;
            case CounterKind.BlackMarket: return InnManagerOnStage.Instance.BlackMarketEventCon;
            default: return InnManagerOnStage.Instance.RumorEventCon;
        }
    }

    /// <summary>
    /// The battle counter sends "mountain,seaside"; it is shown as "mountain/seaside".
    /// </summary>
    private void ShowCount(string count)
    {
        _labelCount.text = (count ?? "").Replace(DIConstants.SeparatorChar, '/');
    }
}
