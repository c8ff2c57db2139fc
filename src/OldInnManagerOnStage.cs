/*
 * Keeps per-stage inn state on one scene component: two camp stats, doubt value steps for battle
 * start and end, earned gold, portal HP against a maximum, the dept effect at service, and the
 * support effects on the inn. Other code reaches it through the static Instance and reads the
 * values through getters.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class OldInnManagerOnStage : MonoBehaviour
{
    static OldInnManagerOnStage _instance;
    public static OldInnManagerOnStage Instance
    {
        get
        {
            // Unity's overloaded == also reports a destroyed component as null, so the scene is
            // searched again. If no instance exists, this returns null and searches again on every
            // later call.
            if (_instance == null)
            {
                _instance = FindObjectOfType<OldInnManagerOnStage>();
            }

            return _instance;
        }
    }

    CampStatOnStage _campStat_Forest;
    public CampStatOnStage CampStat_Forest
    {
        get { return _campStat_Forest; }
    }

    CampStatOnStage _campStat_Seaside;
    public CampStatOnStage CampStat_Seaside
    {
        get { return _campStat_Seaside; }
    }

    int _doubtValueVariationBattleBegin = 2;
    public int DoubtValueVariationBattleBegin
    {
        get { return _doubtValueVariationBattleBegin; }
    }
    int _doubtValueVariationBattleFinished = 2;
    public int DoubtValueVariationBattleFinished
    {
        get { return _doubtValueVariationBattleFinished; }
    }
    
    int _earnedGold = 0;
    public int EarnedGold
    {
        get { return _earnedGold; }
    }

    int _portalHP = 0;
    public int PortalHP
    {
        get { return _portalHP; }
    }
    int _portalMaxHP = 1000;
    public int PortalMaxHP
    {
        get { return _portalMaxHP; }
    }

    bool _tempNeedChkPortalError = false;
    bool[] _tempPortalErrorAtTurn;

    DeptEffect _deptEffectAtService;
    public DeptEffect DeptEffectAtService
    {
        get { return _deptEffectAtService; }
    }

    /// <summary>
    /// Serialized, so this private slot is assigned in the Inspector.
    /// </summary>
    [SerializeField]
    GameObject _slotForMoveSkillOnInn;
    MoveSkill _moveSkillOnInn;

    List<SupportEffect> _supEffectsOnMe;
    public List<SupportEffect> SupEffectsOnMe
    {
        get { return _supEffectsOnMe; }
    }

    InnAnimationController _innAnimation;
    void Awake()
    {
        // Expects the animation controller on the same GameObject. Otherwise GetComponent leaves
        // the field null.
        _innAnimation = GetComponent<InnAnimationController>();
    }
}
