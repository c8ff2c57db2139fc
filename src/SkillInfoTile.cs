/*
 * Ties a skill tile to its area and type overlays and forwards hover and click on its slot. Awake
 * caches the SkillTile on the same object and the SkillInfoArea and SkillInfoType from the
 * serialized child objects; Init and the update calls then pass straight through to them. Hover
 * and click act only in the Move phase while the stage view is in skill mode and no tile is in
 * progress.
 */
using UnityEngine;

public class SkillInfoTile : MonoBehaviour
{
    [SerializeField]
    GameObject _objSkillAreaInfo;
    [SerializeField]
    GameObject _objSkillTypeInfo;

    SkillInfoArea _skillAreaInfo;
    SkillInfoType _skillTypeInfo;


    SkillTile _refSkillTile;
    public SkillTile RefSkillTile { get => _refSkillTile; }

    /// <summary>
    /// Init and every forwarding method depend on these three lookups, so they must not run before
    /// Awake.
    /// </summary>
    void Awake()
    {
        _skillAreaInfo = _objSkillAreaInfo.GetComponent<SkillInfoArea>();
        _skillTypeInfo = _objSkillTypeInfo.GetComponent<SkillInfoType>();
        _refSkillTile = transform.GetComponent<SkillTile>();
    }

    public void Init()
    {
        // The tile index drives the alternating alpha of the area sprite.
        _skillAreaInfo.InitArea(_refSkillTile.Index);
        _skillTypeInfo.InitType();
    }

    public void UpdateUIOnSkillTile()
    {
        _skillTypeInfo.UpdateTypeInfo();
        _skillAreaInfo.UpdateAreaInfo();
    }

    public void SlotHoverInOrOut(bool isHoverIn)
    {
        // Hover can arrive before any phase exists, so a null phase is ignored here. SlotClick does
        // the same.
        if (PhaseManager.Instance.CurrentPhase == null)
            return;

        if (PhaseManager.Instance.CurrentPhase.Type == PhaseType.Move)
        {
            if (StageView.Instance.IsOnSkillMode)
            {
                if (SkillManager.Instance.IsTileInProgress)
                    return;
                else
                    _skillAreaInfo.ShowAreaInfoWhenHoverInOrOut(isHoverIn);
            }
        }
    }

    public void SlotClick()
    {
        if (PhaseManager.Instance.CurrentPhase == null)
            return;

        if (PhaseManager.Instance.CurrentPhase.Type == PhaseType.Move)
        {
            if (StageView.Instance.IsOnSkillMode)
            {
                // While a tile is in progress the click is dropped, so no reservation is
                // attempted.
                if (SkillManager.Instance.IsTileInProgress)
                    return;

                _refSkillTile.TryToReserveInnMoveSkillOnRow();
            }
        }
    }

    public void TryToCancelReserving()
    {
        _refSkillTile.TryToCancelReservedInnMoveSkillOnRow();
    }

    public void NotifyTileSlotPos()
    {
        _skillTypeInfo.NotifyTileSlotPos();
    }

    /// <summary>
    /// True only for CROSS_ROAD_LEFT and CROSS_ROAD_RIGHT; any other tile type, CITY included,
    /// gives false.
    /// </summary>
    public bool IsForCityOrCrossroad
    {
        get
        {
            UsableTileType type = _refSkillTile.SkillTileType;
            if (type == UsableTileType.CROSS_ROAD_LEFT || type == UsableTileType.CROSS_ROAD_RIGHT)
            {
                return true;
            }

            return false;
        }
    }

    public bool IsMatchingSkillOnTile(SkillGeneratorType generatorType)
    {
        if (_refSkillTile.RefSkillOnTile == null)
            return false;

        // Returns true when the skill's generator type is the one given, and false when the tile is
        // empty.
        return _refSkillTile.RefSkillOnTile.GeneratorType == generatorType;
    }

    /// <summary>
    /// The effect prefab is loaded by path, parented to this tile and placed at the type overlay's
    /// local position at a uniform scale of 0.015.
    /// </summary>
    public void ShowGoldAcquireEffect()
    {
        Transform trEffect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        trEffect.SetParent(transform);
        trEffect.localPosition = _skillTypeInfo.transform.localPosition;
        trEffect.localScale = Vector3.one * 0.015f;

        GoldAcquireEffect refEffect = trEffect.GetComponent<GoldAcquireEffect>();
        refEffect.Play(0, CampType.NONE, 0);
    }
}
