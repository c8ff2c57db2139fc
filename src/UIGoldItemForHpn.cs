/*
 * Shows a happening card's gold cost badge. Init hides it, writes the cost label and takes the
 * sprite prefix, which subclasses may override, before refreshing the badge from the card's state.
 */
using UnityEngine;

public class UIGoldItemForHpn : MonoBehaviour
{
	[SerializeField]
	protected UISprite _goldImg;

	protected string _namePrefix;

	public UILabel _txtHpnGoldCost;

	[SerializeField]
	private UIHappeningCard _uiHpnCard;

	private int goldCost;

	protected virtual string GoldImgNamePrefix()
	{
		return "stage_gold";
	}

	public virtual void Init()
	{
		base.transform.gameObject.SetActive(value: false);
		_txtHpnGoldCost.text = goldCost.ToString();
		_txtHpnGoldCost.gameObject.SetActive(value: true);
		_namePrefix = GoldImgNamePrefix();
		ReflectRelatedHpnItemState();
	}

	/// <summary>
	/// Without a sprite nothing changes. A cost of 0 or less hides the badge. Other states than
	/// normal and reserved use "_disabled", so the default prefix gives stage_gold_disabled.
	/// </summary>
	public virtual void ReflectRelatedHpnItemState()
	{
		if (_goldImg == null)
		{
			return;
		}
		if (goldCost <= 0)
		{
			base.transform.gameObject.SetActive(value: false);
			return;
		}
		base.transform.gameObject.SetActive(value: true);
		switch (_uiHpnCard.transform.GetComponent<HappeningCase>().State)
		{
		case HpnCaseState.NORMAL:
			_goldImg.spriteName = _namePrefix + "_normal";
			break;
		case HpnCaseState.RESERVED:
			_goldImg.spriteName = _namePrefix + "_reserved";
			break;
		default:
			_goldImg.spriteName = _namePrefix + "_disabled";
			break;
		}
	}
}
