/*
 * Fills the detail panel of the adventurer collection for one character, combining table data with
 * the player's record data. Show sets the name, title, grade ribbon, stars, favor, records,
 * optional backer-name image and personality slots. It also starts a coroutine that loads the
 * character's Spine skeleton after a short delay. isActive is false from the moment Show hides the
 * Spine object until the coroutine has shown it again.
 */
using Spine.Unity;

using System.Collections;

using UnityEngine;

public class UICollectionAdvDetail : MonoBehaviour
{
    [SerializeField] private UILabel labelName;
    [SerializeField] private UILabel labelTitle;
    [SerializeField] private UILabel labelGrade;
    [SerializeField] private UISprite imgGradeRibbon;
    [SerializeField] private UISprite _imgBackerName;
    [SerializeField] private SkeletonAnimation spineCharacter;
    /// <summary>
    /// Must hold at least three slots, one per personality text.
    /// </summary>
    [SerializeField] private CharacterInfoStorySlot[] charStorySlots;
    [SerializeField] private UITable tableStoryslots;

    [SerializeField] private UICharacterGradeStars _gradeStars;
    [SerializeField] private UICharacterFavorScore _favorScore;

    /// <summary>
    /// Must hold at least three labels, filled by SetRecordInfo.
    /// </summary>
    [SerializeField] private UILabel[] labelRecords;

    private bool isActive;
    /// <summary>
    /// If the name has no table entry or no record entry, Show returns before touching any widget,
    /// so the panel keeps whatever it showed before.
    /// </summary>
    public void Show(string characterUName)
    {
        var RecordData = RecordDataManager.Instance.Characters.Find(x=>x.UName == characterUName);
        var baseData = TableDataManager.Instance.FindCharacterData(characterUName);

        if (baseData == null)
        {
            Debug.Log(characterUName + " might be a wrong name.");
            return;
        }

        if (RecordData == null)
        {
            Debug.Log(characterUName + " is not in RecordData");
            return;
        }

        //-- Character Name
        labelName.text = Localization.Get(baseData.StrName);
        labelTitle.text = Localization.Get(baseData.StrTitle);

        //-- Grade
        switch (baseData.grade)
        {
            case CharacterGrade.NORMAL:
                imgGradeRibbon.spriteName = "ui_collection_char_grade_normal";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_NORMAL");
                break;
            case CharacterGrade.RARE:
                imgGradeRibbon.spriteName = "ui_collection_char_grade_rare";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_RARE");
                break;
            case CharacterGrade.UNIQUE:
                imgGradeRibbon.spriteName = "ui_collection_char_grade_unique";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_UNIQUE");
                break;
        }

        //-- Set character spine
        isActive = false;
        // The Spine object stays hidden until SetSpineData has loaded and initialized the new
        // skeleton, so the previous character is not seen during the delay.
        spineCharacter.gameObject.SetActive(false);
        StartCoroutine(SetSpineData(baseData));

        // 등급
        _gradeStars.SetCharacterGrade(baseData.grade);
        _favorScore.SetFavorScore(RecordData);

        //-- set Sidestory
        SetRecordInfo(RecordData);
        // A null or empty image name hides the backer-name sprite.
        if (baseData.backerNameImg != null && baseData.backerNameImg != "")
        {
            _imgBackerName.spriteName = baseData.backerNameImg;
            _imgBackerName.gameObject.SetActive(true);
        }
        else
        {
            _imgBackerName.gameObject.SetActive(false);
        }
        GetTheirSideStory(baseData, RecordData.UnlockPsStep);
    }

    /// <summary>
    /// Waits 0.05 seconds, loads the skeleton asset by spineName, initializes it with the "default"
    /// skin and shows it. It then sets the walk_front animation and initializes again, so NORMAL
    /// characters end on skin "01" and all other grades on "default".
    /// </summary>
    IEnumerator SetSpineData(CharacterData data)
    {
        yield return new WaitForSeconds(0.05f);

        spineCharacter.initialSkinName = "default";

        var temp = SpineLoader.LoadSkeletonDataAssetByName(data.spineName);
        spineCharacter.skeletonDataAsset = temp;
        spineCharacter.Update(0);
        spineCharacter.Initialize(true);
        spineCharacter.gameObject.SetActive(true);
        isActive = true;

        spineCharacter.AnimationName = "walk_front";
        switch (data.grade)
        {
            case CharacterGrade.NORMAL:
                var skin = spineCharacter.Skeleton;
                spineCharacter.initialSkinName = "01";
                break;
            default:
                spineCharacter.initialSkinName = "default";
                break;
        }
        spineCharacter.Initialize(true);
    }

    /// <summary>
    /// Characters flagged isHidePersonal, and grades whose numeric value is below 1, leave the
    /// slots untouched. Otherwise slot i shows personality text i when i is below unlockStep; for
    /// example, unlockStep 1 reveals only the first text. A locked slot gets RARE_LOCK only as the
    /// third slot of a RARE character, and UNIQUE_LOCK in every other case.
    /// </summary>
    private  void GetTheirSideStory(CharacterData baseData, sbyte unlockStep)
    {

        if(baseData.isHidePersonal)
        { 
            return;
        }


        if((int)baseData.grade < 1)
        {
            return;
        }

        string[] PersonalityList = new string[] {  baseData.strPersonality1, baseData.strPersonality2, baseData.strPersonality3 };

        for (int i = 0; i< 3; ++i)
        {
            if (i < unlockStep)
            {
                charStorySlots[i].SetText(Localization.Get(PersonalityList[i]), CharacterPersonalityState.NORMAL);
            }
            else
            {
                charStorySlots[i].SetText("", (baseData.grade == CharacterGrade.RARE && i == 2) ? CharacterPersonalityState.RARE_LOCK : CharacterPersonalityState.UNIQUE_LOCK);
            }
        }
        tableStoryslots.Reposition();
    }

    private void SetRecordInfo(CharacterRecordData refRecordData)
    {
        // The labels show, in order, visit count, deaths (battle plus lightning, so 2 and 1 show
        // 3) and battle count. A zero shows "-".
        int[] values = new int[3] { refRecordData.VisitCount, refRecordData.Death_Battle + refRecordData.Death_Lightning, refRecordData.BattleCount };

        for (int i = 0; i < 3; i++)
        {
            labelRecords[i].text = values[i] == 0 ? "-" : string.Format("{0}", values[i]);
        }
    }
}
