using UnityEngine;

/// <summary>
/// Head-up display of a stage character: the want-to-enter marker, the can't-enter mark, the
/// movement and combat status shown on hover, and emotes. It follows its character on screen and
/// goes back to CharacterHUDPool on DeActivate, or by itself once the character is gone.
/// </summary>
public class CharacterHUD : MonoBehaviour
{
    [SerializeField] private CharacterHUDIndicator _indicator;
    [SerializeField] private GameObject _objCantEnter;
    [SerializeField] private GameObject _objStatusInfo;
    [SerializeField] private UILabel _labelMovPower;
    [SerializeField] private UILabel _labelCombatPower;
    [SerializeField] private int _indicatorWidth = 60;
    [SerializeField] private int _indicatorHeight = 34;
    /// <summary> World offset from the character's feet to where the HUD sits. </summary>
    [SerializeField] private Vector3 _offsetOnHead = new Vector3(0f, 1.2f, 0f);

    private CharacterInStage _target;
    private bool _isIndicatorHidden;

    #region Activation
    public void Activate(CharacterInStage character)
    {
        _target = character;
        _isIndicatorHidden = false;
        character.RecordCharHud(this);

        _objCantEnter.SetActive(false);
        _objStatusInfo.SetActive(false);
        _indicator.InitIndicator(character, _indicatorWidth, _indicatorHeight);
        gameObject.SetActive(true);

        UpdateIndicator();
        FollowTarget();
    }

    /// <summary>
    /// A HUD already back in the pool is left alone, so it is never queued twice.
    /// </summary>
    public void DeActivate()
    {
        if (_target == null) return;

        _target = null;
        gameObject.SetActive(false);
        CharacterHUDPool.Instance.DeSpawn(this);
    }
    #endregion

    #region Parts
    /// <summary>
    /// Hides the want-to-enter marker until the HUD is activated again.
    /// </summary>
    public void HideHUDIndicator()
    {
        _isIndicatorHidden = true;
        _indicator.gameObject.SetActive(false);
    }

    public void SetCantEnterImg(bool isShow)
    {
        _objCantEnter.SetActive(isShow);
    }

    public void ShowStatusInfo(int movPower, int combatPower)
    {
        _labelMovPower.text = movPower.ToString();
        _labelCombatPower.text = combatPower.ToString();
        _objStatusInfo.SetActive(true);
    }

    public void HideStatusInfo()
    {
        _objStatusInfo.SetActive(false);
    }

    /// <summary>
    /// Spawns an emote over the head; it despawns itself when its animation ends.
    /// </summary>
    public void ShowExpression(CharExpressionType expType)
    {
        if (_target == null) return;

        Transform trExpression = UILoader.SpawnByPath("Prefabs/UI/InGame/Character/CharacterExpression");
        if (trExpression == null) return;

        trExpression.SetParent(transform);
        trExpression.localPosition = Vector3.zero;
        trExpression.localScale = Vector3.one;
        trExpression.gameObject.SetActive(true);
        trExpression.GetComponent<CharacterExpression>()?.Play(expType, _target.Camp, null);
    }
    #endregion

    private void LateUpdate()
    {
        if (_target == null) return;

        // A character that died or left has no more use for its HUD.
        if (_target.IsUseless)
        {
            DeActivate();
            return;
        }

        UpdateIndicator();
        FollowTarget();
    }

    private void UpdateIndicator()
    {
        bool isShow = !_isIndicatorHidden && _target.WantToEnter && _target.State != CharStateInStage.Staying;
        _indicator.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Puts the HUD over the character: world point, to viewport, to the NGUI camera.
    /// </summary>
    private void FollowTarget()
    {
        Camera worldCamera = Camera.main;
        Camera uiCamera = UICamera.mainCamera;
        if (worldCamera == null || uiCamera == null) return;

        Vector3 viewportPos = worldCamera.WorldToViewportPoint(_target.transform.position + _offsetOnHead);
        Vector3 pos = uiCamera.ViewportToWorldPoint(viewportPos);
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
}
