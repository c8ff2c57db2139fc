/*
 * Holds the lobby's working copy of the player's gold, ability experience, camp tokens and wisps,
 * read once from RecordDataManager's record when constructed. The spend methods lower the local
 * token count and write the new value straight back to the record, so the two stay equal. Ability
 * levels and experience are not stored; each read derives them from the stored experience sums.
 */
using UnityEngine;

public class InnStatusInLobby
{
	private int _curGold;
	private int _curGoldForSara;

	private int _curAbilityOperExpSum;
	private int _curAbilityServExpSum;
	private int _curAbilityFoodExpSum;
	
	private int _curToken_MOU;
	private int _curToken_SEA;
	private int _curToken_ALL;

	private CampStatInLobby _campStat_Mou;
	private CampStatInLobby _campStat_Sea;

	// ★[260214-GPT] Wisp 시스템
	private int _curWispNum;
	/// <summary>
	/// Equals the wisp count at construction; nothing in this class changes it afterward.
	/// </summary>
	private int _wispNumForStage; // 스테이지 입장 시점의 위습 개수

	private CampType _moreDoubtingCampForBic02;
	public CampType MoreDoubtingCampForBic02 => _moreDoubtingCampForBic02;
	public int CurTokenMou => _curToken_MOU;
	public int CurTokenSea => _curToken_SEA;
	public int CurTokenAll => _curToken_ALL;
	
	public int CurGold => _curGold;
	public int CurGoldForSara => _curGoldForSara;
	
	public int CurAbilityOperExpSum => _curAbilityOperExpSum;
	public int CurAbilityServExpSum => _curAbilityServExpSum;
	public int CurAbilityFoodExpSum => _curAbilityFoodExpSum;
	
	// Ability LV와 Exp를 계산한 값으로 Get Only
	public int CurAbility_OperLV => CommonMethods.GetAbilityLV(_curAbilityOperExpSum);
	public int CurAbility_ServLV => CommonMethods.GetAbilityLV(_curAbilityServExpSum);
	public int CurAbility_FoodLV => CommonMethods.GetAbilityLV(_curAbilityFoodExpSum);

	public int CurAbility_OperEXP => CommonMethods.GetAbilityEXP(_curAbilityOperExpSum);
	public int CurAbility_ServEXP => CommonMethods.GetAbilityEXP(_curAbilityServExpSum);
	public int CurAbility_FoodEXP => CommonMethods.GetAbilityEXP(_curAbilityFoodExpSum);

	public int CurWispNum => _curWispNum;               // ★[260214-GPT] 위습 개수
	public int WispNumForStage => _wispNumForStage;     // ★[260214-GPT] 스테이지 입장 시 위습 개수

	public CampStatInLobby CampStatInLobby_Mou => _campStat_Mou;
	public CampStatInLobby CampStatInLobby_Sea => _campStat_Sea;

	public InnStatusInLobby()
    {
		InitFromRecordData();
	}

	// ★[260218-10-14] 로비 진입 시 이 메서드를 통해 동적으로 데이터 동기화
	private void InitFromRecordData()
	{
		// Reads the current record on each construction, so a new instance picks up values changed
		// since the last lobby visit.
		RecordData recordData = RecordDataManager.Instance.RecordData;
		_curGold = recordData.gold;
		_curGoldForSara = recordData.goldForSara;

		_curAbilityOperExpSum = recordData.abilityOperSum;
		_curAbilityServExpSum = recordData.abilityServSum;
		_curAbilityFoodExpSum = recordData.abilityFoodSum;
		
		_curToken_MOU = recordData.token_MOU;
		_curToken_SEA = recordData.token_SEA;
		_curToken_ALL = recordData.token_ALL;

		// ★[260214-GPT] Wisp 초기화
		_curWispNum = recordData.wispNum;
		_wispNumForStage = _curWispNum;

		_campStat_Mou = new CampStatInLobby(CampType.MOUNTAIN);
		_campStat_Sea = new CampStatInLobby(CampType.SEASIDE);
		
		Debug.Log($"[TEST] 인터미션 Init From RecordData - 토큰 개수: 산{_curToken_MOU}/바{_curToken_SEA}/통{_curToken_ALL}");
	}

    /// <summary>
    /// A cost above the current balance is logged and ignored, leaving both the balance and the
    /// record unchanged.
    /// </summary>
    public void SpendDirectlySpecialToken(int cost, bool refreshUI = true)
    {
		if (cost > _curToken_ALL)
		{
			Debug.Log("Error - Not Enough SpecialToken");
			return;
		}
		
		_curToken_ALL -= cost;
		RecordDataManager.Instance.RecordData.token_ALL = _curToken_ALL;
    }

    /// <summary>
    /// Unlike the special token, an overspend is clamped: a balance of 3 with cost 5 becomes 0.
    /// Camp values other than MOUNTAIN and SEASIDE change nothing.
    /// </summary>
    public void SpendDirectlyToken(CampType camp, int cost, bool refreshUI = true)
	{
		switch (camp)
		{
			case CampType.MOUNTAIN:
				_curToken_MOU -= cost;
				_curToken_MOU = _curToken_MOU < 0 ? 0 : _curToken_MOU;
				RecordDataManager.Instance.RecordData.token_MOU = _curToken_MOU;

				break;
			case CampType.SEASIDE:
				_curToken_SEA -= cost;
				_curToken_SEA = _curToken_SEA < 0 ? 0 : _curToken_SEA;
				RecordDataManager.Instance.RecordData.token_SEA = _curToken_SEA;

				break;
		}
	}
}
