/*
 * Shows a camp's entrance sign: the capacity counter when visitors can enter, or a Spine sign for
 * no vacancy or do-not-enter.
 */
using TMPro;
using UnityEngine;

public class InnCapacityInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject _availableSign;
	[SerializeField]
	private Spine.Unity.SkeletonAnimation _mapSign;
	[SerializeField]
	private TMP_Text _txtCapacity;
	[SerializeField]
	private TMP_Text _txtMaxCapacity;

	[SerializeField]
	private CampType _campType;

	/// <summary>
	/// Starts at -1 so that the first call always applies a state.
	/// </summary>
	private int _nState = -1;

	public void SetStateAvailable(bool isAvailable)
	{
		if(isAvailable)
		{
			if(InnManagerOnStage.Instance.IsNoVacancy(_campType))
			{
				SetSignAnimation(1);
				_availableSign.gameObject.SetActive(false);
			}
			else
			{
				SetSignAnimation(0);
                _availableSign.gameObject.SetActive(true);
                // MOU selects the Mou stat and any other camp selects the Sea stat. The counts
                // refresh on every such call, even when the sign state is unchanged.
                CampStatOnStage CampStatTable = (_campType == CampType.MOU) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea;
                _txtCapacity.text = CampStatTable.CurCapacity.ToString(); //curr spawned visitor number
                _txtMaxCapacity.text = CampStatTable.MaxCapacity.ToString(); //max
			}
		}
		else
		{
			SetSignAnimation(2);
			_availableSign.gameObject.SetActive(false);
		}
	}

	private void SetSignAnimation(int state)
	{		
		// Repeated states are skipped, so the no-vacancy sound plays only on a change into state
		// 1.
		if(_nState == state)
		{
			return;
		}
		_nState = state;
		string animationName = "";
		switch (state)
		{
			case 0:	
				StopSignAnimation();
				return;
			case 1:	
				animationName = "novacancy";
                SoundManager.Instance.PlaySoundByName("sfx_novacancy");
				break;
			case 2:	
				animationName = "donotenter";
				break;
			default:
				StopSignAnimation();
				return;
		}	
		
		_mapSign.gameObject.SetActive(true);
		_mapSign.state.SetAnimation(0, animationName, false);
	}

	private void StopSignAnimation()
	{		
		_mapSign.gameObject.SetActive(false);
    }

}
