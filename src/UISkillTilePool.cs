using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes one UISkillTile per skill tile of the stage's skill tile map and keeps the gamepad focus
/// on them while a move skill is being placed.
/// </summary>
public class UISkillTilePool : MonoBehaviour
{
    private static UISkillTilePool _instance;
    public static UISkillTilePool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UISkillTilePool>();
            }
            return _instance;
        }
    }

    [SerializeField] private UISkillTile _skillTilePrefab;

    private readonly List<UISkillTile> _skillTiles = new List<UISkillTile>();
    private UISkillTile _lastHovered;

    private void Start()
    {
        // The stage scene holds the story map and the free-mode one; which mode runs is known only once the view
        // has loaded, after this, so both get their slots.
        var skillTiles = new List<SkillTile>();
        foreach (SkillTileMap map in new[] { StageManager.Instance?.skillTileMap, FM_StageManager.Instance?.fmSkillTileMap })
        {
            if (map == null) continue;
            skillTiles.AddRange(map.AdvSkillTiles);
            skillTiles.AddRange(map.PilSkillTiles);
        }

        foreach (SkillTile skillTile in skillTiles)
        {
            SkillInfoTile infoTile = skillTile.GetComponent<SkillInfoTile>();
            SkillInfoType slot = skillTile.GetComponentInChildren<SkillInfoType>(true);
            if (infoTile == null || slot == null) continue;

            UISkillTile uiSkillTile = Instantiate(_skillTilePrefab, transform);
            uiSkillTile.Init(infoTile, slot);
            _skillTiles.Add(uiSkillTile);
        }
    }

    /// <summary>
    /// Focuses the first slot the selected skill can go on.
    /// </summary>
    public void HoverSkillTileButtonOfEnabled()
    {
        UISkillTile target = _skillTiles.Find(x => x.IsActivated);
        if (target != null) UICamera.hoveredObject = target.SlotObject;
    }

    /// <summary>
    /// With a gamepad, after a skill is selected: back on the slot focused before the last cancel
    /// if it still takes the skill, else on the first slot that does.
    /// </summary>
    public void HoverSkillTileButtonWhenDeseleted(bool wasSkillModeCanceled)
    {
        if (!Managers.Instance.IsCurrentDeviceGamepad) return;

        if (wasSkillModeCanceled && _lastHovered != null && _lastHovered.IsActivated)
        {
            UICamera.hoveredObject = _lastHovered.SlotObject;
            return;
        }
        HoverSkillTileButtonOfEnabled();
    }

    /// <summary>
    /// Remembers the slot under focus, if any.
    /// </summary>
    public void RecordHovered()
    {
        GameObject hovered = UICamera.hoveredObject;
        _lastHovered = hovered == null ? null : _skillTiles.Find(x => x.SlotObject == hovered);
    }
}
