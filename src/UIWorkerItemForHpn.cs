/*
 * Shows one worker cost of a happening card's current item. ReflectHpnItemToWorkerItem reads the
 * referenced HappeningCase. A reserved case uses its reserved item with the "_reserved" sprite
 * suffix, a coped case uses its progressing item with "_disabled", and any other state hides the
 * badge. The cost at costOrder then picks the sprite and count, and the badge stays visible only
 * for worker cost types.
 */
using UnityEngine;

public class UIWorkerItemForHpn : MonoBehaviour
{
	public UILabel _txtWorkerCost;

	[SerializeField]
	private UISprite _workerImg;

	[SerializeField]
	private UIHappeningCard _uiHpnCard;

	public void InitWorkerItem()
	{
		base.transform.gameObject.SetActive(value: false);
	}

	public void ReflectHpnItemToWorkerItem(int costOrder)
	{
		HappeningCase refHpnCase = _uiHpnCard.RefHpnCase;
		HappeningItem happeningItem;
		string spriteSuffix;
		switch (refHpnCase.State)
		{
		case HpnCaseState.RESERVED:
			happeningItem = refHpnCase.CurReservedHpnItem;
			spriteSuffix = "_reserved";
			break;
		case HpnCaseState.COPED:
			happeningItem = refHpnCase.CurProgressingItem;
			spriteSuffix = "_disabled";
			break;
		default:
			happeningItem = null;
			spriteSuffix = null;
			break;
		}
		if (happeningItem == null)
		{
			base.transform.gameObject.SetActive(value: false);
			return;
		}
		// This one named item shows the all-staff sprite at cost order 1 with its count label
		// hidden, and hides the badge for every other order.
		if (happeningItem.UName == "hpnS_t06w4_vacation_choice1")
		{
			if (costOrder == 1)
			{
				_workerImg.spriteName = DICommonResourceNames.GetSpriteNamePrefix_HpnCard_CostType((int)CostType.ALL_STAFF_EVENT) + spriteSuffix;
				_txtWorkerCost.gameObject.SetActive(value: false);
				_txtWorkerCost.text = happeningItem.SelectCostTypeAndValue(1).Item2.ToString();
				base.transform.gameObject.SetActive(value: true);
			}
			else
			{
				base.transform.gameObject.SetActive(value: false);
			}
			return;
		}
		(CostType costType, int costValue) = happeningItem.SelectCostTypeAndValue(costOrder);
		if (CommonMethods.IsWorker(costType))
		{
			_workerImg.spriteName = DICommonResourceNames.GetSpriteNamePrefix_HpnCard_CostType((int)costType) + spriteSuffix;
			// The count label is hidden for staff workers, so only the sprite is shown for them.
			_txtWorkerCost.gameObject.SetActive(!CommonMethods.IsStaffWorker(costType));
			_txtWorkerCost.text = costValue.ToString();
			base.transform.gameObject.SetActive(value: true);
		}
		else
		{
			base.transform.gameObject.SetActive(value: false);
		}
	}
}
