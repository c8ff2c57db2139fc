/*
 * Fills and places a pop-up character card for a stage character and closes it on the next click
 * or key press. Show copies the character's name, camp visuals, grade, favourite facility and
 * side-story slots into the widgets. It then shows either live stats or staying info, picked by
 * the character's state, and positions the panel near a world point. A coroutine loads the Spine
 * preview after short waits and only then sets isActive. While the object is enabled, the UI map's
 * Click and AnyKey actions call Hide, which does nothing until isActive is true.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using AnimationState = Spine.AnimationState;

public class CharacterInfoToolTip : MonoBehaviour
{
   #region Variables
    /// <summary>
    /// Cached instance, created from the prefab on the first read of Instance and reused
    /// afterwards.
    /// </summary>
    private static CharacterInfoToolTip _instance;

    [SerializeField] private UILabel labelName;
    [SerializeField] private UILabel labelTitle;
    [SerializeField] private UILabel labelGrade;
    [SerializeField] private UILabel labelSpeed;
    [SerializeField] private UILabel labelSpeedVariValue;
    [SerializeField] private UILabel labelCombatPower;
    [SerializeField] private UILabel labelToken;
    [SerializeField] private UILabel labelGuildName;

    [SerializeField] private GameObject objFavorFacilForHpn;
    [SerializeField] private UISprite imgFavoriteFacilIcon;
    [SerializeField] private UILabel favoriteTileName;

    [SerializeField] private UISprite imgGradeRibbon;
    [SerializeField] private UI2DSprite imgCampPattern;
    /// <summary>
    /// Index 0 is used for SEASIDE and index 1 for every other camp, so at least two materials are
    /// needed.
    /// </summary>
    [SerializeField] private Material[] matCampTiling;
    
    [SerializeField] private UIGrid gridPreferFameIcons;
    [SerializeField] private UISprite[]  preferFameIcons;

    [SerializeField] private SkeletonAnimation spineCharacter;

    [SerializeField] private UISprite imgCampEmblem;
    [SerializeField] private UISprite imgCampRibbonBg;
    [SerializeField] private UISprite imgCampBgBack;   
    [SerializeField] private UITable tableSideStory;

    [SerializeField] private CharacterHUDIndicator charHudIndicator;

    [SerializeField] private GameObject tooltipRoot;

    [SerializeField] private UIButton btnMore;
    [SerializeField] private UIButton cardBg;
    
    /// <summary>
    /// Index 0 holds the stats group and index 1 the staying group; Show activates exactly one of
    /// them.
    /// </summary>
    [SerializeField] private GameObject[] infoGroups;
    
    [SerializeField] private CharacterInfoStaying _charStayingInfo;

    /// <summary>
    /// Slots 0 to 2 show stories 1 to 3, so SetTheirSideStory needs at least three entries.
    /// </summary>
    [SerializeField] private CharacterInfoStorySlot[] charStorySlots;
    
    [SerializeField] private UICharacterGradeStars _gradeStars;
    [SerializeField] private UICharacterFavorScore _favorScore;

    [SerializeField] private UIShowToolip _refQuestTooltip;

    
    /// <summary>
    /// Set true only at the end of SetSpineData and false in Hide; input handlers ignore presses
    /// while it is false.
    /// </summary>
    private bool isActive;

    
    private int _curState;
    
    /// <summary>
    /// Assigned in Show before SetTheirSideStory runs, which reads it instead of taking a
    /// parameter.
    /// </summary>
    private CharacterInStage _refCharacter;
    
    public static CharacterInfoToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                // The prefab is loaded from Resources and parented under the popup layer;
                // localScale is reset afterwards because SetParent keeps world scale by default.
                var tooltip = Instantiate(Resources.Load("Prefabs/UI/ToolTips/CharacterInfoToolTip"), Vector3.zero, Quaternion.identity) as GameObject;
                
                tooltip.transform.SetParent(PopupLayer.Instance.transform);
                tooltip.transform.localScale = Vector3.one;
                
                _instance = tooltip.GetComponent<CharacterInfoToolTip>();
            }

            return _instance;
        }
    }

    public bool IsActive
    {
        get { return isActive; }
    }
    #endregion

    #region Init & Show
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {
        gameObject.SetActive(false);
    }
    
    public void Show(CharacterInStage refCharacter, Vector3 refPos)
    {
        // While the dialogue portrait popup has not ended, Show returns at once and nothing on the
        // card changes.
        if (DialoguePortraitPopup.Instance.isEnd == false)
        {
            return;
        }
        
        // Activated first because StartCoroutine below fails on an inactive GameObject.
        gameObject.SetActive(true);

        _refCharacter = refCharacter;
        
        labelName.text = refCharacter.CharName;
        labelTitle.text = refCharacter.CharTitle;

        SetCampInfos(refCharacter.Camp);
        SetGradeInfos(refCharacter.Grade);

        // Must run after _refCharacter is set, and before CalculateTooltipPosition, which reads
        // the back panel's active state and height that this call sets.
        SetTheirSideStory();

        SetFavorFacilInfos(refCharacter.FavorFacilTypeForHpn);

        // Switching the emblem off and on again makes its components run OnDisable and OnEnable
        // before the tooltip text is set.
        imgCampEmblem.gameObject.SetActive(false);
        imgCampEmblem.gameObject.SetActive(true);
        UIShowToolip tooltip = imgCampEmblem.GetComponent<UIShowToolip>();
        if (tooltip != null)
        { 
            tooltip.tooltipDesc = Localization.Get(refCharacter.Camp == CampType.SEASIDE ? "STRSYS_UI_TERM_CAMP_SEASIDE" : "STRSYS_UI_TERM_CAMP_MOUNTAIN");
        } 
        labelGuildName.text = Localization.Get(refCharacter.Camp == CampType.SEASIDE ? "STRSYS_UI_COLLECTION_ADV_CAMP_SEA" : "STRSYS_UI_COLLECTION_ADV_CAMP_MOU");

        imgCampPattern.material = matCampTiling[(refCharacter.Camp == CampType.SEASIDE) ? 0 : 1];

        // Hidden until SetSpineData has loaded and initialized the new skeleton, so the previous
        // character's preview is not shown meanwhile.
        spineCharacter.gameObject.SetActive(false);
        StartCoroutine(SetSpineData(refCharacter));
        
        if (refCharacter.State == CharStateInStage.Staying)
        {
            infoGroups[0].SetActive(false);
            infoGroups[1].SetActive(true);

            ReflectCharacterInfoStaying(refCharacter);

            tooltipRoot.transform.localPosition =CalculateTooltipPosition(refPos);
        }
        else
        {
            infoGroups[0].SetActive(true);
            infoGroups[1].SetActive(false);
            
            ReflectCharacterInfoStats(refCharacter);

            // The stats layout is raised by 140 units over the staying layout; with a computed
            // position of (-280, 260) it lands at (-280, 400).
            tooltipRoot.transform.localPosition =CalculateTooltipPosition(refPos) + new Vector3(0, 140, 0);
        }
        
        _gradeStars.SetCharacterGrade(refCharacter.Grade);
        _favorScore.SetFavorScore(refCharacter);
    }

    private void TempShowDebugLogAboutQuestAndSupFX(CharacterInStage refCharacter)
    {
       
    }

    /// <summary>
    /// MOUNTAIN and any other non-SEASIDE camp both get the forest ribbon and emblem 2; only the
    /// title outline colour has a separate default.
    /// </summary>
    private void SetCampInfos(CampType charCamp)
    {
        // 캠프 정보
        switch (charCamp)
        {
            case CampType.MOUNTAIN:
            {
                labelTitle.effectColor = UIColor.CampMountain;
                break;
            }
            case CampType.SEASIDE:
            {
                labelTitle.effectColor = UIColor.CampSeaside;
                break;
            }
            default:
            {
                labelTitle.effectColor = UIColor.Brown;
                break;
            }
        }
        imgCampRibbonBg.spriteName = "hpncard_titlebg_" + (charCamp == CampType.SEASIDE ? "seaside" : "forest");
        imgCampEmblem.spriteName = "stage_campemblem_" + ((charCamp == CampType.SEASIDE) ? "1" : "2");
    }

    private void SetGradeInfos(CharacterGrade charGrade)
    {
        // 그레이드 정보
        labelGrade.text = charGrade.ToString();
        switch (charGrade)
        {
            case CharacterGrade.NORMAL:
            {
                imgGradeRibbon.color = UIColor.CharNormal;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_NORMAL");
                break;
            }
            case CharacterGrade.RARE:
            {
                imgGradeRibbon.color = UIColor.CharRare;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_RARE");
                break;
            }
            case CharacterGrade.UNIQUE:
            {
                imgGradeRibbon.color = UIColor.CharUnique;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_UNIQUE");
                break;
            }
        }
    }

    private void SetFavorFacilInfos(FacilitySubType refFacilSubType)
    {
        // 관심시설 표시처리
        if (refFacilSubType == FacilitySubType.ALLROOM || refFacilSubType == FacilitySubType.NO_ADVHPN)
        {
            objFavorFacilForHpn.SetActive(false);   
        }
        else 
        {
            FacilTileData refFacilTileData = TableDataManager.Instance.FindFacilTileData(refFacilSubType);
            if (refFacilTileData != null)
            {
                imgFavoriteFacilIcon.spriteName = "icon_" + refFacilTileData.iconImgName;
                favoriteTileName.text = Localization.Get(refFacilTileData.strName); 
                objFavorFacilForHpn.SetActive(true);
            }
            else
            {
                objFavorFacilForHpn.SetActive(false);
            }
        }
    }

    private void ReflectCharacterInfoStats(CharacterInStage refCharacter)
    {
        // 이동력
        labelSpeed.text = refCharacter.CurMovPower.ToString();
        // Positive or negative change from the base speed; for CurMovPower 5 and Speed 3 it is 2,
        // shown through AddPlusSign with the speed label highlighted.
        int speedVari = refCharacter.CurMovPower - refCharacter.Speed; 
        labelSpeedVariValue.text = TextEffect.AddPlusSign(speedVari);
        if (speedVari != 0)
        {
            labelSpeed.color = UIColor.SecondaryDark;
        }
        else
        {
            labelSpeed.color = UIColor.Brown;
        }
        
        labelCombatPower.text = refCharacter.CurCombatPower.ToString();
        // Same test as speedVari != 0, so the change label is visible only when there is a change
        // to show.
        if (refCharacter.Speed != refCharacter.CurMovPower)
        {
            labelSpeedVariValue.gameObject.SetActive(true);
        }
        else
        {
            labelSpeedVariValue.gameObject.SetActive(false);
        }
        
        // 토큰
        labelToken.text = refCharacter.CurHp.ToString();
        
        // 출진의사 표시
        charHudIndicator.gameObject.SetActive(refCharacter.WantToEnter && refCharacter.State != CharStateInStage.Staying);

        // The indicator is initialized even when it was just hidden.
        charHudIndicator.InitIndicator(refCharacter, 100, 56); 

        charHudIndicator.GetComponent<UIShowToolip>().tooltipDesc = Localization.Get("STRSYS_UI_TOOLTIP_WANTTOENTER");

        // The null-conditional makes a null quest list compare as false, so the loop only runs for
        // one or more quests; titles are joined with newlines, e.g. "A" and "B" become "A\nB".
        if (refCharacter.ActionController.MarkedQuestsOnUnit?.Count > 0)
        {
            string questName = "";
            
            for (int i = 0; i < refCharacter.ActionController.MarkedQuestsOnUnit.Count; i++)
            {
                questName += refCharacter.ActionController.MarkedQuestsOnUnit[i].L10N_Title;
                if (i < refCharacter.ActionController.MarkedQuestsOnUnit.Count - 1)
                {
                    questName += "\n";
                }
            }

            _refQuestTooltip.tooltipDesc = questName;
        }
    }

    private void ReflectCharacterInfoStaying(CharacterInStage refCharacter)
    {
        _charStayingInfo.SetStayingInfo(refCharacter);
    }

    /// <summary>
    /// Waits 0.05 s, loads the skeleton with the default skin and activates it, then picks the real
    /// skin and initializes again so the skin and walk_front animation apply. NORMAL characters use
    /// SkinName when the skeleton has it, else "01"; other grades use "default". After 0.4 s more,
    /// isActive lets input close the card. Deactivating the object stops the coroutine, so a Hide
    /// during the waits leaves isActive false.
    /// </summary>
    IEnumerator SetSpineData(CharacterInStage refCharacter)
    {
        yield return new WaitForSeconds(0.05f);
        
        spineCharacter.initialSkinName = "default";
        SkeletonDataAsset skelaton = SpineLoader.LoadSkeletonDataAssetByName(refCharacter.ResourceName);
        spineCharacter.skeletonDataAsset = skelaton;
        spineCharacter.Initialize(true);
        spineCharacter.gameObject.SetActive(true);
        
        spineCharacter.AnimationName = "walk_front";
        if (refCharacter.Grade == CharacterGrade.NORMAL)
        {
            if (spineCharacter.Skeleton.Data.FindSkin(refCharacter.SkinName) != null)
            {
                spineCharacter.initialSkinName = refCharacter.SkinName;
            }
            else
            {
                Debug.Log("No Skin Data of " + refCharacter.UName + ", SkinName : " + refCharacter.SkinName);
                spineCharacter.initialSkinName = "01";
            }

        }
        else
        {
            spineCharacter.initialSkinName = "default";
        }
        spineCharacter.Initialize(true);
        
        yield return new WaitForSeconds(0.4f);
        
        isActive = true;
    }

    /// <summary>
    /// Deactivating also triggers OnDisable, which removes the input handlers.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        isActive = false;
    }
    
    /// <summary>
    /// Returns false and hides the back panel when personal info is hidden, the stage is in free
    /// mode, or the grade sorts below RARE. RARE fills slots 0 and 1 and marks slot 2 NONE; UNIQUE
    /// fills all three. Locked stories show an empty text with the LOCKED state. After Reposition
    /// the back panel is sized to the table height plus 160, e.g. 340 becomes 500.
    /// </summary>
    private bool SetTheirSideStory()
    {
        if (_refCharacter.IsHidePersonal || StageView.Instance.IsFreeMode)
        {
            imgCampBgBack.gameObject.SetActive(false);
            return false;
        }

        if (_refCharacter.Grade < CharacterGrade.RARE)
        {
            imgCampBgBack.gameObject.SetActive(false);
            return false;
        }

        CharacterData refCharData = TableDataManager.Instance.FindCharacterData(_refCharacter.UID);
        if (_refCharacter.HasUnlockedStory(1))
        {
            charStorySlots[0].SetText(Localization.Get(refCharData.strPersonality1), CharacterPersonalityState.NORMAL);
        }
        else
        {
            charStorySlots[0].SetText("", CharacterPersonalityState.LOCKED);
        }
        
        if (_refCharacter.HasUnlockedStory(2))
        {
            charStorySlots[1].SetText(Localization.Get(refCharData.strPersonality2), CharacterPersonalityState.NORMAL);
        }
        else
        {
            charStorySlots[1].SetText("", CharacterPersonalityState.LOCKED);
        }
        
        if (_refCharacter.Grade == CharacterGrade.UNIQUE)
        {
            if (_refCharacter.HasUnlockedStory(3))
            {
                charStorySlots[2].SetText(Localization.Get(refCharData.strPersonality3), CharacterPersonalityState.NORMAL);
            }
            else
            {
                charStorySlots[2].SetText("", CharacterPersonalityState.LOCKED);
            }
        }
        else
        {
            charStorySlots[2].SetText("", CharacterPersonalityState.NONE);
        }
        imgCampBgBack.gameObject.SetActive(true);
        tableSideStory.Reposition();
        imgCampBgBack.height = (int)tableSideStory.tableHeight + 160;

        return true;
    }

    /// <summary>
    /// Converts the world point into this object's local space and pushes the card 480 units toward
    /// the other half of the screen. Y is clamped to the range -360 to 300 and lowered by 40. When
    /// the side-story panel is visible, Y ignores the point and uses half the panel height instead.
    /// Example: local (200, 350) gives x -280 and y 260, or y 210 with a 500-high panel.
    /// </summary>
    private Vector3 CalculateTooltipPosition(Vector3 refPos)
    {
        // 제 1 사분면        | 제 2 사분면 
        // PosX +      PosY + | PosX -      PosY +
        // --------------------------------------
        // 제 3 사분면        | 제 4 사분면 
        // PosX +      PosY - | PosX -      PosY -
        
        float posX = 0;
        float posY = 0;

        Vector3 localPos = transform.InverseTransformPoint(refPos);
        
        posX += localPos.x;
        posY += localPos.y;

        float OFFSET_X = 480.0f;
        if (localPos.x > 0)
        {
            posX -= OFFSET_X;
        }
        else
        {
            posX += OFFSET_X;
        }
        
        if (posY > 300)
        {
            posY = 300;
        }
        else if (posY < -360)
        {
            posY = -360;
        }

        if (imgCampBgBack.gameObject.activeSelf)
        {
            posY = -40 + (imgCampBgBack.height * 0.5f);
        }
        else
        {
            posY = -40 + posY;
        }

        return new Vector3(posX, posY);
    }
    #endregion

    #region Inputs
    private void OnEnable()
    {
        // The same handler is attached to both actions here and detached in OnDisable, so each
        // enable adds exactly one subscription per action.
        var ui = Managers.Instance.InputActions.FindActionMap("UI");
        InputAction click = ui.FindAction("Click");
        click.performed += OnAnyKey;

        var anyKey = ui.FindAction("AnyKey");
        anyKey.performed += OnAnyKey;
    }

    private void OnDisable()
    {
        var ui = Managers.Instance.InputActions.FindActionMap("UI");
        InputAction click = ui.FindAction("Click");
        click.performed -= OnAnyKey;
        
        var anyKey = ui.FindAction("AnyKey");
        anyKey.performed -= OnAnyKey;
    }

    private void OnAnyKey(InputAction.CallbackContext context)
    {
        // Presses that arrive before SetSpineData finishes are ignored, so the card cannot be
        // closed during its first half second.
        if (!isActive) return;
        
        Hide();
    }
    #endregion
}
