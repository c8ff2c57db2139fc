/*
 * Shows a tooltip for the skill placed on a skill tile when the pointer enters its slot, and hides
 * it on exit. Awake reads SkillInfoTile and SkillTile from the parent object and SkillInfoType
 * from this one, so the object must sit under a tile carrying both.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillSlotInputHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private SkillInfoTile _parentUICtrlComponent;
    private SkillInfoType _refSkillType;
    private SkillTile _refSkillTile;

    private void Awake()
    {
        _parentUICtrlComponent = transform.parent.GetComponent<SkillInfoTile>();
        _refSkillTile = transform.parent.GetComponent<SkillTile>();
        _refSkillType = GetComponent<SkillInfoType>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A hit by UICamera.Raycast means a UI element lies under the cursor, so no tooltip is
        // shown.
        if (UICamera.Raycast(Input.mousePosition))
        {
            return;
        }

        // The tooltip appears for inactive slots, and for active ones only while the left button
        // is held.
        if (!_refSkillType.IsActiveSlot || Input.GetMouseButton(0))
        {
            MouseControl.SetCursor(MouseCursorType.Default);

            if (_refSkillTile.RefSkillOnTile != null)
            {
                // Anchors the tooltip 0.15 units below the slot, converted from main-camera
                // viewport space to UI-camera world space.
                Vector3 remainedTile = Camera.main.WorldToViewportPoint( transform.position + new Vector3(0, -0.15f, 0) );
                remainedTile = UICamera.mainCamera.ViewportToWorldPoint(remainedTile);
                if (_refSkillTile.RefSkillOnTile.UName.Contains("mSkill_Wea_"))
                {
                    MouseControl.SetCursor(MouseCursorType.Unable);
                }
                string modeName = _refSkillTile.RefSkillOnTile.L10N_Name;
                string skillDesc = UITextReplacer.ReplaceToRichText(_refSkillTile.RefSkillOnTile.L10N_Desc);
                string stringTile = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_REMAINEDTURN", true), _refSkillTile.RefSkillOnTile.RemainedTurnForArea);
                string result = "<size=32>" + modeName + "</size>";
                // An empty description adds no line, and the remaining-turn text follows in
                // yellow.
                result += skillDesc == "" ? "" : ("\n" + skillDesc);
                result += "\n<color=#" + ColorUtility.ToHtmlStringRGB(UIColor.Yellow) + ">" + stringTile + "</color>";
                CommonToolTip.Instance.Show(result, remainedTile);
            }
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        CommonToolTip.Instance.Hide();
        if (_refSkillType.IsActiveSlot)
        {
            _parentUICtrlComponent.SlotHoverInOrOut(false);
        }
    }
}
