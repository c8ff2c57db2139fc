using System;
using UnityEngine;

/// <summary>
/// Free-mode end-of-week popup: the week's gold and the tokens it was turned into, then the weekly
/// reward shop (hidden after the last week). Next closes it, which runs the callback given to Show.
/// </summary>
public class GameResultPopup_FM : FunctionPopupBase
{
    private static GameResultPopup_FM _instance;
    public static GameResultPopup_FM Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created from the prefab on first access and reused afterwards.
                _instance = CreateWindow<GameResultPopup_FM>("Prefabs/UI/Popups/GameResultPopup_FM");
            }
            return _instance;
        }
    }

    [SerializeField] private UILabel _labelResultTitle;
    [SerializeField] private UILabel _labelEarnedGold;
    [SerializeField] private UILabel _labelEarnedToken;
    [SerializeField] private UIStatusGold _fmTokenInfo;

    [SerializeField] private GameObject _objShop;
    [SerializeField] private UIGameResultShopItem_FM[] _shopItems;
    [SerializeField] private UIButton _btnReRoll;
    [SerializeField] private UILabel _labelReRollCost;
    [SerializeField] private UILabel _labelReRollCount;

    private bool _isActionClose;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the popup with the gold and tokens in hand now, without wrapping up the week.
    /// </summary>
    public void Show()
    {
        Show_FM(InnManagerOnStage.Instance.FM_curGold, InnManagerOnStage.Instance.FM_curToken, FM_StageManager.Instance.CurFmThemeInfo.IsLastWeek(true), null);
    }

    /// <summary>
    /// goldOnWeek and tokenBefore are the values from before the week's gold was turned into
    /// tokens, so the token gain is the difference to the tokens in hand now.
    /// </summary>
    public void Show_FM(int goldOnWeek, int tokenBefore, bool isLastWeek, Action callback)
    {
        _isActionClose = false;
        SoundManager.Instance.PlaySoundByName("sfx_stage_result");

        _labelResultTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGERESULT_TITLE"), FM_StageManager.Instance.CurWeek);
        _labelEarnedGold.text = TextEffect.AddPlusSign(goldOnWeek);
        _labelEarnedToken.text = TextEffect.AddPlusSign(InnManagerOnStage.Instance.FM_curToken - tokenBefore);

        // No rewards are drawn after the last week, so there is nothing to buy.
        _objShop.SetActive(!isLastWeek);
        if (!isLastWeek)
            RefreshShopItem(true);
        RefreshToken();

        base.Show(callback);
    }

    /// <summary>
    /// Redraws the tokens in hand and the reroll button, whose state depends on them.
    /// </summary>
    public void RefreshToken()
    {
        _fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken, true);

        _labelReRollCost.text = FM_StageManager.Instance.GetCurRerollCost.ToString();
        _labelReRollCount.text = FM_StageManager.Instance.GetRemainedReRollCount.ToString();
        _btnReRoll.isEnabled = FM_StageManager.Instance.IsReRollable;
    }

    /// <summary>
    /// Prices rise with every purchase, so the cards still for sale are drawn again; bought cards
    /// keep their bought look.
    /// </summary>
    public void RefreshShopItem()
    {
        RefreshShopItem(false);
    }

    private void RefreshShopItem(bool isAll)
    {
        var infos = FM_StageManager.Instance.GetThisWeeklyRewardInfos;
        for (int i = 0; i < infos.Length && i < _shopItems.Length; i++)
        {
            if (!isAll && infos[i].isBought)
                continue;

            _shopItems[i].SetShopItem(infos[i], i);
        }
    }

    public void ClickToReRoll()
    {
        if (FM_StageManager.Instance.TryToReRollRewards())
        {
            RefreshShopItem();
            RefreshToken();
        }
    }

    public void ClickToNext()
    {
        // Ignores repeated clicks, so the week is not moved on twice.
        if (_isActionClose)
            return;

        _isActionClose = true;
        Close();
    }
}
