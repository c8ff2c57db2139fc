/*
 * Drives the world-space display of one skill slot on a map tile: guide images that tell whether
 * the selected move skill can go here, a remaining-turn counter, a reserved-skill icon with its
 * effect, and a pooled Spine animation while a player skill is active. UpdateTypeInfo is the
 * refresh entry point; it reads the slot's skill from the parent SkillInfoTile and the current
 * selection from SkillManager, then updates guide images, labels and animation in that order.
 * Awake must find SkillInfoTile and SkillTile on the parent. BindSkillButton must run before any
 * refresh, because most paths call the bound button without a null check.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class SkillInfoType : MonoBehaviour
{
    [SerializeField] private GameObject _btnCancelSlot;
    [SerializeField] private GameObject _objRemainTurn;
    [SerializeField] private GameObject _objSkillIcon;
    [SerializeField] private GameObject _objSkillSlot;
    /// <summary>
    /// Index 0 is shown for "Deactivated" and "CannotSetUp", index 1 for both reserved states,
    /// following DecodeSlotImgType.
    /// </summary>
    [SerializeField] private GameObject[] _imgForSlotGuide = new GameObject[4];
    [SerializeField] private SpriteRenderer _imgSkillThumb;
    [SerializeField] private SpriteRenderer _imgSkillBg;
    [SerializeField] private TMPro.TextMeshPro _textRemainTurn;
    [SerializeField] private SpriteAtlas _atlasSkillIcon;
    [SerializeField] private GameObject _objHover;
    [SerializeField] private TMPro.TextMeshPro _textSkillFxPreview;
    public SkillInfoTile _parentUICtrlComponent;
    private SkillTile _refSkillTile;
    /// <summary>
    /// Plays no part in how any method of this class chooses its result.
    /// </summary>
    private bool _updateTileSlotUI;
    private bool _reservedSame;
    private bool _isSameTileType;
    private Coroutine _forBlinkTileType;
    /// <summary>
    /// Index of the guide image that was visible when a blink started, or -1 if none was, so it can
    /// be restored afterwards.
    /// </summary>
    private int _indexBeforeBlink;
    private SkeletonAnimation _skillSkeleton;
    private SkeletonAnimation _skillEffectSkeleton;
    private GameObject _reservedEffect;
    /// <summary>
    /// True once a player skill's appear animation has played, so a later refresh with no skill on
    /// the tile plays the disappear sound and animation, and ON_USING refreshes don't spawn it
    /// again.
    /// </summary>
    private bool _flagForDespawn;
    private UISkillTile _refSkillTileButton;
    private bool _isActiveSlot = false;
    /// <summary>
    /// Only true while the "CanSetUp" guide is applied; HoverSkillTileBtn ignores hover-in unless
    /// it is set.
    /// </summary>
    public bool IsActiveSlot => _isActiveSlot;

    void Awake()
    {
        // Both references come from the parent object, so this component only works as a direct
        // child of a tile.
        _parentUICtrlComponent = transform.parent.GetComponent<SkillInfoTile>();
        _refSkillTile = transform.parent.GetComponent<SkillTile>();
        _updateTileSlotUI = false;
        // _refSkillTileButton is not bound yet, which is why HideAllSlotGuideImgs checks it for
        // null.
        HideAllSlotGuideImgs();
        _textRemainTurn.GetComponent<MeshRenderer>().sortingLayerName = "Default";
        // Order 56 draws the counter above the skill skeleton, which SpawnSkillAnimation puts at
        // order 30.
        _textRemainTurn.GetComponent<MeshRenderer>().sortingOrder = 56;
        _textRemainTurn.text = "";
        // A value of 0 hides the remaining-turn object, so a fresh slot starts with no counter.
        SetRemainTurnGraph(0);
        _flagForDespawn = false;
        _objSkillIcon.SetActive(false);
    }

    public void InitType()
    {
        // City and crossroad tiles hide the slot object.
        if(_parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CITY || _parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CROSSROAD)
        {
            _objSkillSlot.SetActive(false);
        }
    }

    public void UpdateTypeInfo()
    {
        UpdateSlotGuideImgs();
        UpdateLabels();
        UpdateSkillAnimation();
    }

    public void BindSkillButton(UISkillTile uISkillTileBtn)
    {
        _refSkillTileButton = uISkillTileBtn;
    }

    public void FocusCameraThisSkillByRow()
    {
        if (_refSkillTile != null)
        {
            CommonMethods.TiltCameraToRow(_refSkillTile.CloseTileRow);
        }
    }

    private void UpdateSlotGuideImgs()
    {
        // Guide images only appear while a skill card is being placed; outside skill mode the slot
        // is cleared and any hover is dropped.
        if (StageView.Instance.IsOnSkillMode)
        {
            if (_parentUICtrlComponent.RefSkillTile.IsSelectable)
            {
                // Before showing the slot as usable, the camera tilts to row 0 for a city tile or
                // row 11 for a crossroad; other tile types keep the current camera.
                switch (_parentUICtrlComponent.RefSkillTile.SkillTileType)
                {
                    case (UsableTileType.CITY):
                        CommonMethods.TiltCameraToRow(0);
                        break;
                    case (UsableTileType.CROSSROAD):
                        CommonMethods.TiltCameraToRow(11);
                        break;
                }
                ToggleOnSlotGuideImg("CanSetUp");
            }
            else
            {
                MoveSkill selectedSkill = SkillManager.Instance.CurSelectedPlayerMoveSkill;
                MoveSkill refSkill = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;

                // An empty slot that can't take the selection is shown as "Deactivated", unless it
                // is a city or crossroad slot whose target doesn't match, which shows nothing.
                if (refSkill == null)
                {
                    bool cityorCrossroadFlag = true;
                    if (_parentUICtrlComponent.IsForCityOrCrossroad)
                    {
                        // 도시/교차로용 슬롯에 현재 무빙 스킬 사용 불가, 무빙 스킬 선택하면 CannotSetUp 표시
                        if (selectedSkill.GeneratorType == SkillGeneratorType.MainMap)
                        {
                            cityorCrossroadFlag = false;
                        }
                        // 무빙 스킬중 리더 스킬일 때 일반도시->도시, 교차로->교차로 구분
                        else if (selectedSkill.GeneratorType == SkillGeneratorType.Leader)
                        {
                            if (_parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CITY && selectedSkill.TargetType == MSkillTargetType.CITY)
                            {
                                cityorCrossroadFlag = true;
                            }
                            else if (_parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CROSSROAD && selectedSkill.TargetType == MSkillTargetType.CROSSROAD)
                            {
                                cityorCrossroadFlag = true;
                            }
                            else
                            {
                                cityorCrossroadFlag = false;
                            }
                        }
                        else
                        {
                            cityorCrossroadFlag = true;
                        }
                    }
                    else
                    {
                        cityorCrossroadFlag = true;
                    }

                    if (cityorCrossroadFlag)
                    {
                        ToggleOnSlotGuideImg("Deactivated");
                    }
                    else
                    {
                        HideAllSlotGuideImgs();
                    }
                }
                else if(refSkill.State == SkillState.RESERVED)
                {
                    // Reserved slots use the same image for both cases, but only the one holding
                    // the current selection is tagged "ReservedSame".
                    if(selectedSkill == refSkill)
                    {
                        ToggleOnSlotGuideImg("ReservedSame");
                    }
                    else
                    {
                        ToggleOnSlotGuideImg("ReservedDiff");
                    }    
                }
                else if (refSkill.State == SkillState.ON_USING)
                {
                    ToggleOnSlotGuideImg("CannotSetUp");
                }
                else
                {
                    // 이미 발동 중인 스킬이라면 그냥 슬롯 없앰
                    HideAllSlotGuideImgs();
                }
            }
        }
        else
        {
            //현재 선택한 스킬카드가 없으면 그냥 슬롯 없앰
            HideAllSlotGuideImgs();
            HoverSkillTileBtn(false);
        }

        // The cancel button follows the slot's reserved state on its own, whether or not skill
        // mode is on.
        if (_parentUICtrlComponent.RefSkillTile.RefSkillOnTile != null
            && _parentUICtrlComponent.RefSkillTile.RefSkillOnTile.State == SkillState.RESERVED)
        {
            ShowCancelBtnObjects(true);
        }
        else
        {
            ShowCancelBtnObjects(false);
        }
    }

    private void ToggleOnSlotGuideImg(string typeName)
    {
        // Only "CanSetUp" makes the bound button interactive and marks the slot active; every
        // other type turns both off.
        if (typeName == "CanSetUp")
        {
            _refSkillTileButton.Activate();
            _isActiveSlot = true;
        }
        else
        {
            _refSkillTileButton.Deactivate();
            _isActiveSlot = false;
        }
            
        // For "CanSetUp" the index is 99, which lies past the four entries the array is created
        // with, so the loop shows no guide image and only the button state changes.
        int index = DecodeSlotImgType(typeName);
        for (int i = 0; i < _imgForSlotGuide.Length; i++)
        {
            if(i == index)
                _imgForSlotGuide[i].SetActive(true);
            else
                _imgForSlotGuide[i].SetActive(false);
        }
    }

    private int DecodeSlotImgType(string typeName)
    {
        return typeName switch
        {
            "Deactivated" => 0,
            "CanSetUp" => 99,
            "ReservedSame" => 1,
            "ReservedDiff" => 1,
            "CannotSetUp" => 0,
            _ => 99,
        };
    }

    private void HideAllSlotGuideImgs()
    {
        // Resets the active flag as well, so hover stops working until "CanSetUp" is applied
        // again.
        _isActiveSlot = false;
        if (_refSkillTileButton != null)
            _refSkillTileButton.Deactivate();
        for(int i = 0;i<_imgForSlotGuide.Length;i++)
        {
            _imgForSlotGuide[i].SetActive(false);
        }
    }
    private void HideOneSlotGuideImg(string typeName)
    {
        int index = DecodeSlotImgType(typeName);
        _imgForSlotGuide[index].SetActive(false);
    }

    private void ShowCancelBtnObjects(bool isTrue) 
    {
        // The delete button's navigation is pointed at the UI card of the reserved skill while
        // visible and cleared when hidden, so it never refers to a card that no longer matches
        // this slot.
        _refSkillTileButton.ShowDeleteButton(isTrue);
        if(isTrue)
        {
            _refSkillTileButton.BtnDeleteNavigation.RefUISkillCard = StageView.Instance.skillCardListForMoveAndBattle.GetUIMoveSkillCardBySkill(_parentUICtrlComponent.RefSkillTile.RefSkillOnTile);
        }    
        else
        {
            _refSkillTileButton.BtnDeleteNavigation.RefUISkillCard = null;
        }    
            
    }

    private void UpdateLabels()
    {
        // Stays 0 for an empty slot or one in any state other than ON_USING or RESERVED, which
        // blanks the text and hides the counter.
        int remainedTurnForArea = 0;
        MoveSkill refSkill = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;

        if (refSkill != null)
        {
            if (refSkill.State == SkillState.ON_USING || refSkill.State == SkillState.RESERVED)
            {
                remainedTurnForArea = refSkill.RemainedTurnForArea;
            }
        }

        // Example: a reserved skill with RemainedTurnForArea 3 shows "3" and makes the counter
        // visible.
        _textRemainTurn.text = remainedTurnForArea == 0 ? "" : string.Format("{0}", remainedTurnForArea);
        SetRemainTurnGraph(remainedTurnForArea);
    }

    private void SetRemainTurnGraph(int remainTurn, bool playTweenScale=true)
    {
        if (remainTurn <= 0)
        {
            _objRemainTurn.SetActive(false);
            return;
        }
        else
        {
            _objRemainTurn.SetActive(true);
        }
		// Every call with a positive value restarts the scale tween from its start, so each
		// refresh replays the pop even when the number is unchanged.
		if (playTweenScale)
		{
			TweenScale twObjScale = _objRemainTurn.GetComponent<TweenScale>();
			if (twObjScale != null)
			{
				twObjScale.ResetToBeginning();
				twObjScale.PlayForward();
			}
		} 
    }

    private void UpdateSkillAnimation()
    {
        MoveSkill refSkill = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;
        if (refSkill == null)
        {
            _objSkillIcon.SetActive(false);
            // With no skill left on the tile, the flag means a player skill animation was shown,
            // so its exit sound and disappear animation are played.
            if (_flagForDespawn)
            {
                SoundManager.Instance.PlaySoundByName("sfx_skill_disappear");
                SetSkillAnimation(false);
            }
            return;
        }

        switch (refSkill.State)
        {
            case (SkillState.RESERVED):
                // The icon being already active means this reservation was set up on an earlier
                // refresh, so the sprite and effect are created only once per reservation.
                if (!_objSkillIcon.activeSelf)
                {
                    _objSkillIcon.SetActive(true);
                    _imgSkillBg.gameObject.SetActive(true);
                    Sprite icon = _atlasSkillIcon.GetSprite(refSkill.CardImgIcon);
                    _imgSkillThumb.sprite = icon;

                    // Destroys a leftover effect so effects don't pile up under the icon when a
                    // slot is reserved again.
                    if (_reservedEffect != null)
                        Destroy(_reservedEffect);
                    // Created with its world position kept, then reset to the icon's local origin
                    // and unit scale so it sits exactly on the icon.
                    GameObject effect = Instantiate(Resources.Load("Prefabs/Effects/VfxSkillReserved"), _objSkillIcon.transform, true) as GameObject;
                    _reservedEffect = effect;
                    effect.transform.localPosition = UnityEngine.Vector3.zero;
                    effect.transform.localScale = UnityEngine.Vector3.one;
                }
                break;
            case (SkillState.ON_USING):
                ShowCancelBtnObjects(false);
                // A player skill gets the full Spine animation once per activation; the flag stops
                // later ON_USING refreshes from spawning it again.
                if (refSkill.IsPlayerSkill && !_flagForDespawn)
                {
                    SpawnSkillAnimation(refSkill);
                    SetSkillAnimation(true);
                    _objSkillIcon.SetActive(false);
                }
                else if (!refSkill.IsPlayerSkill && !_flagForDespawn)
                {
                    Sprite icon = _atlasSkillIcon.GetSprite(refSkill.CardImgIcon);
                    _imgSkillThumb.sprite = icon;
                    _objSkillIcon.SetActive(true);
                    _imgSkillBg.gameObject.SetActive(false);
                }
                break;
            // Unlike the empty-slot path, these branches return the skeleton to the pool at once
            // without a disappear animation.
            case SkillState.COOL_DOWN:
                ShowCancelBtnObjects(false);
                DespawnSkillAnimation();
                _objSkillIcon.SetActive(false);
                _imgSkillBg.gameObject.SetActive(false);
                break;
            default:
                ShowCancelBtnObjects(false);
                DespawnSkillAnimation();
                _objSkillIcon.SetActive(false);
                _imgSkillBg.gameObject.SetActive(false);
                break;
        }
    }

    private void SetSkillAnimation(bool isForSpawn)
    {
        // With no skeleton there is nothing to animate; the flag is still set so the spawn/despawn
        // bookkeeping stays consistent.
        if(_skillSkeleton == null)
        {
            _flagForDespawn = isForSpawn;
            return;
        }
        if (isForSpawn)
        {
            int facingDir=1;
            // That skill faces left (-1) on a SEASIDE camp tile; every other case keeps facing 1.
            if (_refSkillTile.RefSkillOnTile.UName.Contains("mSkill_Butter_Ambush")) { facingDir = _refSkillTile.Camp == CampType.SEASIDE ? -1 : 1; }
            _skillSkeleton.timeScale = 2f;
            // The appear animation runs at double speed, then its completion resets the speed and
            // starts "play", looping except for that skill, which plays it once.
            _skillSkeleton.AnimationState.SetAnimation(0, "appear", false).Complete += (entry) =>
            {
                _skillSkeleton.timeScale = 1f;
                if (_refSkillTile.RefSkillOnTile.UName.Contains("mSkill_Butter_Ambush"))
                { _skillSkeleton.state.SetAnimation(0, "play", false); }
                else
                { _skillSkeleton.state.SetAnimation(0, "play", true); }
            };
            _skillSkeleton.gameObject.SetActive(true);
            // Only the sign of the x scale is changed, so the size set in SpawnSkillAnimation is
            // kept while the skeleton is mirrored.
            _skillSkeleton.transform.localScale = new Vector3(facingDir * Math.Abs(_skillSkeleton.transform.localScale.x),_skillSkeleton.transform.localScale.y,1f);
            ShowSkillEffect(true);
            SoundManager.Instance.PlaySoundByName("sfx_skillEffect_install", 0f);
            _flagForDespawn = true;
        }
        else
        {
            _skillSkeleton.timeScale = 2f;
            // The skeleton goes back to the pool only when the disappear animation has finished,
            // so it stays visible until then.
            _skillSkeleton.AnimationState.SetAnimation(0, "disappear", false).Complete += (entry) => {  DespawnSkillAnimation(); };
            ShowSkillEffect(false);
            _flagForDespawn = false;
        }

    }

    private void SpawnSkillAnimation(MoveSkill moveskill)
    {
        // Takes a skeleton for this skill from SkillManager's pool and places it under this slot,
        // slightly enlarged, lowered and tilted to sit on the tile.
        _skillSkeleton = SkillManager.Instance.GetMoveSkillAnim(moveskill);
        _skillSkeleton.transform.SetParent(this.transform);
        _skillSkeleton.transform.localScale = Vector3.one * 1.15f;
        _skillSkeleton.transform.localPosition = new Vector3(0,-0.35f,0);
        _skillSkeleton.transform.localRotation = Quaternion.Euler(-4, 0, 0);
        // Re-initializing with overwrite and clearing tracks drops any state left from the
        // skeleton's previous use, so SetSkillAnimation starts from a clean track 0.
        _skillSkeleton.Initialize(overwrite:true);
        _skillSkeleton.GetComponent<MeshRenderer>().sortingOrder = 30;
        _skillSkeleton.AnimationState.ClearTracks();
    }

    private void DespawnSkillAnimation()
    {
        // Makes repeated despawn calls harmless, since the COOL_DOWN branch and the disappear
        // callback can both reach this.
        if (_skillSkeleton == null)
        {
            return;
        }
        SkillManager.Instance.ReturnMoveSkillAnim(_skillSkeleton);
        _skillSkeleton = null;
    }

    private void ShowSkillEffect(bool isAppear)
    {
        // Each call spawns a new effect instance, which despawns itself when its one-shot "appear"
        // or "expired" animation completes, so nothing here keeps track of it.
        var effect = UILoader.SpawnByPath("Prefabs/Effects/VfxSkillEffect");
        effect.SetParent(this.gameObject.transform);
        effect.localPosition = new Vector3(0, -0.35f, 0);
        effect.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        _skillEffectSkeleton = effect.GetComponent<SkeletonAnimation>();
        if (isAppear)
        {
            _skillEffectSkeleton.AnimationState.SetAnimation(0, "appear", false).Complete += (entry) => { UILoader.Despawn(effect); };
        }
        else
        {
            _skillEffectSkeleton.AnimationState.SetAnimation(0, "expired", false).Complete += (entry) => { UILoader.Despawn(effect); };
        }

    }

    public void ClickSkillTileBtn()
    {
        // The blink is stopped first, so the guide image it hid is restored before the parent
        // handles the click.
        StopNotifyTileSlotPos();
        _parentUICtrlComponent.SlotClick();
        HoverSkillTileBtn(false);
    }

    public void HoverSkillTileBtn(bool isHover)
    {
        if (isHover)
        {
            // Hover-in is ignored on slots that can't take the selected skill; hover-out below
            // always runs.
            if (_isActiveSlot)
            {
                _parentUICtrlComponent.SlotHoverInOrOut(true);

                _objHover.gameObject.SetActive(true);
                MoveSkill selectedSkill = SkillManager.Instance.CurSelectedPlayerMoveSkill;

                // The preview shows the localized description of only the first effect of the
                // selected skill, looked up by its support effect name.
                if (selectedSkill != null && selectedSkill.MoveSkillEffects != null && selectedSkill.MoveSkillEffects[0] != null)
                {
                    SupportEffectData firstSupportEffect
                        = TableDataManager.Instance.FindSupportEffectData(selectedSkill.MoveSkillEffects[0].SupFxName);
                    _textSkillFxPreview.text
                        = UITextReplacer.ReplaceToRichText(Localization.Get(firstSupportEffect.strSetFxDesc, true), false);
                    _textSkillFxPreview.gameObject.SetActive(true);
                }
                else
                {
                    _textSkillFxPreview.gameObject.SetActive(false);
                }


                MouseControl.SetCursor(MouseCursorType.Default);
            }

            return;
        }

        // Hover-out also hides the shared tooltip and the effect preview's parent hover object.
        CommonToolTip.Instance.Hide();
        _parentUICtrlComponent.SlotHoverInOrOut(false);
        _objHover.gameObject.SetActive(false);
    }

    public void ClickDeleteBtn()
    {
        _parentUICtrlComponent.TryToCancelReserving();
    }

    public void NotifyTileSlotPos()
    {
        // Remembers the first visible guide image, if any, so the blink can put the slot back how
        // it was.
        _indexBeforeBlink = -1;
        for (int i = 0; i < _imgForSlotGuide.Length; i++)
        {
            if (_imgForSlotGuide[i].activeSelf == true)
            {
                _indexBeforeBlink = i;
                break;
            }
        }
        // Blinking goes through ToggleOnSlotGuideImg, which also deactivates the button and clears
        // the active flag.
        _forBlinkTileType = StartCoroutine(BlinkSlotGuidImg("ReservedSame"));
        _refSkillTileButton.SetDeleteBtnAsHoveredObj();
    }

    public void StopNotifyTileSlotPos()
    {
        if (_forBlinkTileType != null)
        {
            StopCoroutine(_forBlinkTileType);
            _forBlinkTileType = null;
            // Stopping mid-blink may leave the remembered image hidden, so it is switched back on
            // here.
            if (_indexBeforeBlink >= 0)
            {
                _imgForSlotGuide[_indexBeforeBlink].SetActive(true);
            }
        }
    }

    IEnumerator BlinkSlotGuidImg(string typeName)
    {
        int count=0;
        // Two on/off cycles of 0.1 seconds each, so the blink lasts about 0.4 seconds.
        while (count < 2)
        {
            ToggleOnSlotGuideImg(typeName);
            yield return new WaitForSeconds(0.1f);
            // Hides only the image just shown, so the other guide images stay as
            // ToggleOnSlotGuideImg left them.
            HideOneSlotGuideImg(typeName);
            yield return new WaitForSeconds(0.1f);
            count++;
        }

        // After a blink that ran to the end, the guide image that was visible before it is shown
        // again.
        if (_indexBeforeBlink >= 0)
        {
            _imgForSlotGuide[_indexBeforeBlink].SetActive(true);
        }
    }
}
