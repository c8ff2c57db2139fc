/*
 * Drives the area overlay of one skill tile: a set of mutually exclusive guide images, a set of
 * effect images and a base area sprite. It reads the tile through the SkillInfoTile on its parent
 * object, which calls in through InitArea, UpdateAreaInfo and ShowAreaInfoWhenHoverInOrOut. The
 * guide image shown depends on whether the stage is in skill mode, the state of the skill on the
 * tile and whether that skill is the player's.
 */
using UnityEngine;

public class SkillInfoArea : MonoBehaviour
{
    /// <summary>
    /// Guide images indexed by DecodeAreaImgType, with at most one active at a time.
    /// </summary>
    [SerializeField]
    GameObject[] _imgSkillAreaInfos = new GameObject[5];
    [SerializeField]
    GameObject[] _imgSkillAreaEffect = new GameObject[2];
    [SerializeField]
    SpriteRenderer _imgDefaultArea;

    SkillInfoTile _parentUICtrlComponent;

    /// <summary>
    /// The two hide calls do not read _parentUICtrlComponent, which is only assigned afterwards;
    /// anything added here that reads it must come after the GetComponent call. The parent object
    /// must carry a SkillInfoTile, or every later call that reads the field throws.
    /// </summary>
    void Awake()
    {
        HideAllAreaImgs();
        HideSkillAreaEffectImg();
        _parentUICtrlComponent = transform.parent.GetComponent<SkillInfoTile>();
    }

    public void InitArea(int nIndex)
    {
        switch (_parentUICtrlComponent.RefSkillTile.SkillTileType)
        {
            case UsableTileType.CITY:
                break;
            case UsableTileType.ROW:
                break;
        }
        InitAreaAlpha(nIndex);
    }

    /// <summary>
    /// Even indexes set the base sprite's alpha to 0.3 while odd ones keep their serialized alpha,
    /// so neighbouring tiles alternate: index 4 becomes 0.3, index 3 is unchanged.
    /// </summary>
    void InitAreaAlpha(int nIndex)
    {
        if (nIndex % 2 == 0)
        {
            Color imgColor = _imgDefaultArea.color;
            imgColor.a = 0.3f;
            _imgDefaultArea.color = imgColor;
        }
    }

    /// <summary>
    /// Order matters: outside skill mode UpdateAreaGuideImgs hides every guide image and
    /// UpdateAreaEffectImgs then shows the one for the skill's state; run the other way round, the
    /// hide would erase it.
    /// </summary>
    public void UpdateAreaInfo()
    {
        UpdateAreaGuideImgs();
        UpdateAreaEffectImgs();
    }

    /// <summary>
    /// Hovering in shows the CanSetUp image only when the tile's skill is SELECTED; hovering out
    /// hides all guide images, including any reserved or in-use image, until the next
    /// UpdateAreaInfo.
    /// </summary>
    public void ShowAreaInfoWhenHoverInOrOut(bool isHoverIn)
    {

        if (isHoverIn == true)
        {
            if (_parentUICtrlComponent.RefSkillTile.RefSkillOnTile != null && _parentUICtrlComponent.RefSkillTile.RefSkillOnTile.State == SkillState.SELECTED)
            {
                ToggleOnAreaInfoImg("CanSetUp");
            }
        }
        else
        {
            HideAllAreaImgs();
        }
    }

    /// <summary>
    /// Activates only the image at the decoded index and deactivates the rest, which keeps the
    /// images mutually exclusive.
    /// </summary>
    void ToggleOnAreaInfoImg(string typeName)
    {
        int nIndex = DecodeAreaImgType(typeName);

        for (int i = 0; i < _imgSkillAreaInfos.Length; i++)
        {
            if (i == nIndex)
            {
                _imgSkillAreaInfos[i].SetActive(true);
            }
            else
            {
                _imgSkillAreaInfos[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// An unknown name yields 99, which matches no index of the image array unless it holds 100 or
    /// more entries, so the toggle then hides every image.
    /// </summary>
    int DecodeAreaImgType(string typeName)
    {
        return typeName switch
        {
            "CanSetUp" => 0,
            "ReservedSame" => 1,
            "ReservedDiff" => 2,
            "UsingPlayerSkill" => 3,
            "UsingNonePlayerSkill" => 4,
            _ => 99
        };
    }

    void HideAllAreaImgs()
    {
        for (int i = 0; i < _imgSkillAreaInfos.Length; i++)
        {
            _imgSkillAreaInfos[i].SetActive(false);
        }
    }

    /// <summary>
    /// A null skill makes the switch fall to -1, as does any unlisted name, and -1 leaves every
    /// effect image hidden.
    /// </summary>
    void ShowSkillAreaEffectImg()
    {
        int nIndex = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile?.UName switch
        {
            "mSkill_Wea_MuddyRoad" => 0,
            "mSkill_Wea_LightningRow" => 1,
            _ => -1
        };

        for (int i = 0; i < _imgSkillAreaEffect.Length; i++)
        {
            if (i == nIndex)
            {
                _imgSkillAreaEffect[i].SetActive(true);
            }
            else
            {
                _imgSkillAreaEffect[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the first effect image is handled: if active, its tween plays backwards and the object
    /// is deactivated once the tween finishes.
    /// </summary>
    void HideSkillAreaEffectImg()
    {
        if (_imgSkillAreaEffect[0].activeSelf)
        {
            var twn = _imgSkillAreaEffect[0].GetComponent<UITweener>();
            twn.PlayReverse();
            twn.SetOnFinished(
                ()=>
                {
                    _imgSkillAreaEffect[0].SetActive(false);
                }
            );
        }
    }

    /// <summary>
    /// Outside skill mode a reserved skill always shows ReservedSame, without the selection
    /// comparison made in skill mode; states other than reserved or in use leave the images hidden
    /// as UpdateAreaGuideImgs left them.
    /// </summary>
    void UpdateAreaEffectImgs()
    {
        ShowSkillAreaEffectImg();

        MoveSkill skillOnTile = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;
        if (!StageView.Instance.IsOnSkillMode)
        {            
            if (skillOnTile == null)
            {
                HideAllAreaImgs();
                return;
            }

            if (skillOnTile.State == SkillState.RESERVED)
            {
                ToggleOnAreaInfoImg("ReservedSame");
            }
            else if (skillOnTile.State == SkillState.ON_USING)
            {
                if (skillOnTile.IsPlayerSkill)
                {
                    ToggleOnAreaInfoImg("UsingPlayerSkill");
                }
                else
                {
                    ToggleOnAreaInfoImg("UsingNonePlayerSkill");
                }
            }
        }
    }

    /// <summary>
    /// In skill mode a selectable tile shows no guide image, leaving that to hover; for a reserved
    /// skill, ReservedSame or ReservedDiff is chosen by reference equality between the tile's skill
    /// and the player's selected move skill.
    /// </summary>
    void UpdateAreaGuideImgs()
    {
        if (StageView.Instance.IsOnSkillMode)
        {
            if (_parentUICtrlComponent.RefSkillTile.IsSelectable)
            {
                HideAllAreaImgs();
                return;
            }

            MoveSkill selectedMoveSkillPlayer = SkillManager.Instance.CurSelectedPlayerMoveSkill;
            MoveSkill skillOnTile = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;

            if (skillOnTile == null)
            {
                HideAllAreaImgs();
                return;
            }
            else if (skillOnTile.State == SkillState.RESERVED)
            {
                if(selectedMoveSkillPlayer == skillOnTile)
                    ToggleOnAreaInfoImg("ReservedSame");
                else
                    ToggleOnAreaInfoImg("ReservedDiff");

                return;
            }
            else if (skillOnTile.State == SkillState.ON_USING)
            {
                if (skillOnTile.IsPlayerSkill)
                    ToggleOnAreaInfoImg("UsingPlayerSkill");
                else
                    ToggleOnAreaInfoImg("UsingNonePlayerSkill");

                return;
            }
            else
            {
                HideAllAreaImgs();
            }
        }        
        else
        {
            HideAllAreaImgs();
            return;
        }
    }
}
