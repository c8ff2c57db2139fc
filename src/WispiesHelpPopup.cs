/*
 * Lazily creates a popup from a prefab and hides it on wake. On show, it plays the opening
 * animation, fills the token readout and one shop slot per item info from the stage manager. On
 * close, it resumes background music and holds back the base close until the closing animation's
 * callback fires.
 */
using UnityEngine;

public class WispiesHelpPopup : FunctionPopupBase
{
    private static WispiesHelpPopup _instance;
    public static WispiesHelpPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access; later accesses reuse the cached instance.
                _instance = CreateWindow<WispiesHelpPopup>("Prefabs/UI/Popups/WispiesHelpPopup");
            }

            return _instance;
        }
    }

    [SerializeField] private UIStatusGold _fmTokenInfo;

    [SerializeField] private UIButton _btnClose;
    [SerializeField] private UIWispiesHelpItem[] _shopItemList;
    [SerializeField] private GameObject[] _resultObjs;

    [SerializeField] private Animator _popupAnimator;

    private bool _isActionClose = false;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public override void Show(System.Action callback = null)
    {
        _popupAnimator.Play("OpenPopup");

        _fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken, true);

        var itemInfos = FM_StageManager.Instance.GetFmWispieItemInfos;
        // Loops over the item infos, not the slots, so there must be at least as many slots as
        // infos or indexing throws.
        for (int i = 0; i < itemInfos.Length; i++)
            _shopItemList[i].SetShopItem(itemInfos[i], i);

        base.Show(callback);
    }

    void SetKeyInputActive(bool isActive)
    {
    }

    private void ResetUI()
    {
        _isActionClose = false;
    }

    public void ClickToNext(System.Action callback = null)
    {
        if (_isActionClose)
            return;

        _isActionClose = true;
        Close();
    }

    public override void Close(System.Action callback = null)
    {
        ResetUI();

        SoundManager.Instance.ResumeBGM();
        // The callback is registered before the close animation plays, so the base close runs once
        // that animation signals it.
        _popupAnimator.GetBehaviour<AnimationCallbackBehaviour>().SetCallback(() => { base.Close(callback); });
        _popupAnimator.Play("ClosePopup");
        SetKeyInputActive(false);
    }
}
