/*
 * Fills in and styles one fame bonus entry. SetInfo shows either a max-doubt increase or a card
 * with a title, a description and an optional immediate doubt cut, using camp-specific icons.
 * SetState then gives the card one of three looks and starts or stops its child tweens.
 */
using TMPro;
using UnityEngine;

public class UIFameBonusInfo : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelNum;

	[SerializeField]
	private TMP_Text _labelBonusTitle;

	[SerializeField]
	private UILabel _labelBonusDesc;

	[SerializeField]
	private UISprite _imgBonusRightAway;

	[SerializeField]
	private UILabel _labelBonusRightAway;

	[SerializeField]
	private UISprite _imgCard;

	[SerializeField]
	private UISprite _imgMaxUp;

	[SerializeField]
	private UILabel _labelMaxUp;

	[SerializeField]
	private UISprite _imgBonusFx;

	public void SetInfo(FameBonus fameBonus, CampType camp)
	{
		// The bonus glow starts hidden; only SetState(1) shows it.
		_imgBonusFx.gameObject.SetActive(value: false);
		if (fameBonus.FBonusType == FameBonusType.DOUBT_MAX)
		{
			_imgCard.gameObject.SetActive(value: false);
			_labelMaxUp.gameObject.SetActive(value: true);
			_labelMaxUp.text = TextEffect.AddPlusSign(fameBonus.GetParamOnDoutbMaxType) ?? "";
			// Index 0 is the seaside icon; every other camp uses index 1.
			_imgMaxUp.spriteName = DICommonResourceNames.SpriteName_DoubtIcon[(camp == CampType.SEASIDE) ? 0 : 1];
		}
		else
		{
			_imgCard.gameObject.SetActive(value: true);
			_labelMaxUp.gameObject.SetActive(value: false);
			// The right-away badge shows only for IMMEDIATE bonuses whose third visitor parameter
			// is nonzero.
			if (fameBonus.FBonusType == FameBonusType.IMMEDIATE && fameBonus.GetParamsOnVisitorType.Item3 != 0)
			{
				_labelBonusRightAway.gameObject.SetActive(value: true);
				_labelBonusRightAway.text = $"{fameBonus.GetParamsOnVisitorType.Item3}";
				_imgBonusRightAway.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[(camp == CampType.SEASIDE) ? 0 : 1];
			}
			else
			{
				_labelBonusRightAway.gameObject.SetActive(value: false);
			}
			_labelBonusTitle.text = UITextReplacer.ReplaceToRichText(fameBonus.L10N_Name);
			_labelBonusDesc.text = fameBonus.L10N_Desc;
		}
		_labelNum.text = $"{fameBonus.FameCritValue}";
	}

	/// <summary>
	/// 0 dims the card, scales it to 0.65 and stops its tweens. 1 shows it at full size and replays
	/// the tweens with the glow. 2 shows it at 0.78 with tweens stopped. Any other value changes
	/// nothing.
	/// </summary>
	public void SetState(int nState)
	{
		switch (nState)
		{
		case 0:
			_imgCard.color = UIColor.Brown200;
			// Setting the color to white in the other states also brings alpha back to 1.
			_imgCard.alpha = 0.5f;
			_imgCard.transform.localScale = Vector3.one * 0.65f;
			StopTween();
			break;
		case 1:
			_imgCard.color = Color.white;
			_imgCard.transform.localScale = Vector3.one;
			TweenCardToGetBonus();
			break;
		case 2:
			_imgCard.color = Color.white;
			_imgCard.transform.localScale = Vector3.one * 0.78f;
			StopTween();
			break;
		}
	}

	private void TweenCardToGetBonus()
	{
		foreach (UITweener tweener in _imgCard.GetComponentsInChildren<UITweener>())
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
		_imgBonusFx.gameObject.SetActive(value: true);
	}

	private void StopTween()
	{
		foreach (UITweener tweener in _imgCard.GetComponentsInChildren<UITweener>())
		{
			tweener.enabled = false;
		}
	}
}
