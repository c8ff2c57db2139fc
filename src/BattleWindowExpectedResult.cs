/*
 * Previews a battle's expected outcome for one camp: death range, win probability, doubt change
 * and gold/token gains. SetExpectedResult shows the panel, asks BattleManager for either guard
 * figures (sea or mountain) or normal figures, and switches which meters and labels are visible.
 * It then writes the numbers, animating them through TextEffect coroutines, colours the doubt
 * value by its sign, and re-lays out the tables. Init zeroes the labels and hides the panel.
 */
using System;
using UnityEngine;

public class BattleWindowExpectedResult : MonoBehaviour
{
	public void Init()
	{
		// Resets the numeric labels to zero so no stale figures from an earlier battle show before
		// the first SetExpectedResult.
		this._labelDoubt.text = "0";
		this._labelGoldTip.text = "0";
		this._labelToken.text = "0";
		this._winRate.text = "0";
		this.Hide();
	}

	public void SetExpectedResult(CampType camp, bool isUsingGuard)
	{
		this.Show();
		int minDeadCount = 0;
		int maxDeadCount = 0;
		int winProb = 0;
		// In guard mode the camp decides the figure set: SEASIDE uses the sea methods, and every
		// other camp uses the mountain methods.
		if (isUsingGuard)
		{
			if (camp == CampType.SEASIDE)
			{
				ValueTuple<int, int> deadCount_GuardAtSea = BattleManager.Instance.GetDeadCount_GuardAtSea(camp);
				minDeadCount = deadCount_GuardAtSea.Item1;
				maxDeadCount = deadCount_GuardAtSea.Item2;
				winProb = BattleManager.Instance.GetWinProb_GuardAtSea(camp);
				// The game-over warning stays hidden only when the grade is MUSTWIN; any other
				// grade shows it.
				if (BattleManager.Instance.GetWinGrade_GuardAtSea(camp) == WinRateGrade.MUSTWIN)
				{
					this._labelGameOver.gameObject.SetActive(false);
				}
				else
				{
					this._labelGameOver.gameObject.SetActive(true);
				}
			}
			else
			{
				ValueTuple<int, int> deadCount_GuardAtMou = BattleManager.Instance.GetDeadCount_GuardAtMou(camp);
				minDeadCount = deadCount_GuardAtMou.Item1;
				maxDeadCount = deadCount_GuardAtMou.Item2;
				winProb = BattleManager.Instance.GetWinProb_GuardAtMou(camp);
				if (BattleManager.Instance.GetWinGrade_GuardAtMou(camp) == WinRateGrade.MUSTWIN)
				{
					this._labelGameOver.gameObject.SetActive(false);
				}
				else
				{
					this._labelGameOver.gameObject.SetActive(true);
				}
			}
			// Guarding swaps to the opposite side's suspicion meter and reveals the gold/token
			// table. Reposition runs after activation so the table lays out its now-visible
			// children.
			this._imgThisSuspicionMeter.gameObject.SetActive(false);
			this._imgOppositeSuspicionMeter.gameObject.SetActive(true);
			this._tableGoldToken.gameObject.SetActive(true);
			this._tableGoldToken.Reposition();
		}
		else
		{
			// Normal mode hides the gold/token table, so its labels are not updated below and keep
			// whatever text they last had.
			ValueTuple<int, int> deadCount_Normal = BattleManager.Instance.GetDeadCount_Normal(camp);
			minDeadCount = deadCount_Normal.Item1;
			maxDeadCount = deadCount_Normal.Item2;
			winProb = BattleManager.Instance.GetWinProb_Normal(camp);
			this._imgThisSuspicionMeter.gameObject.SetActive(true);
			this._labelGameOver.gameObject.SetActive(false);
			this._imgOppositeSuspicionMeter.gameObject.SetActive(false);
			this._tableGoldToken.gameObject.SetActive(false);
		}
		int doubtVar = BattleManager.Instance.GetDoubtVar(camp, true);
		int goldTipForSup = BattleManager.Instance.GetGoldTipForSup(camp);
		int tokenCount = BattleManager.Instance.GetTokenCount(camp);
		if (base.gameObject.activeSelf)
		{
			base.StartCoroutine(TextEffect.StartChangeValue(this._labelDoubt, 0.15f, doubtVar, true, null, 1.5f));
			base.StartCoroutine(TextEffect.StartChangeValue(this._winRate, 0.15f, winProb, false, null, 1.5f));
			// Gold and token are animated only when their table is visible, which happens only in
			// guard mode.
			if (this._tableGoldToken.gameObject.activeSelf)
			{
				base.StartCoroutine(TextEffect.StartChangeValue(this._labelGoldTip, 0.15f, goldTipForSup, true, null, 1.5f));
				base.StartCoroutine(TextEffect.StartChangeValue(this._labelToken, 0.15f, tokenCount, true, null, 1.5f));
			}
		}
		else
		{
			this._labelDoubt.text = TextEffect.AddPlusSign(doubtVar);
			this._labelGoldTip.text = TextEffect.AddPlusSign(goldTipForSup);
			this._labelToken.text = TextEffect.AddPlusSign(tokenCount);
			this._winRate.text = winProb.ToString();
		}
		// Doubt colour follows its sign, so +2 turns light red, 0 light brown, and -1 light blue.
		if (doubtVar > 0)
		{
			this._labelDoubt.color = UIColor.LightRed;
		}
		else if (doubtVar == 0)
		{
			this._labelDoubt.color = UIColor.LightBrown;
		}
		else
		{
			this._labelDoubt.color = UIColor.LightBlue;
		}
		// A range prints with a tilde, so min 2 and max 5 show "2~5". Equal bounds print one
		// number, so 3 and 3 show "3".
		if (minDeadCount != maxDeadCount)
		{
			this._labelDeath.text = string.Format("{0}~{1}", minDeadCount, maxDeadCount);
		}
		else
		{
			this._labelDeath.text = string.Format("{0}", minDeadCount);
		}
		// The main table is re-laid out after the label texts and visibility change, because those
		// changes can alter the sizes of its children.
		this._table.Reposition();
		if (this._tableGoldToken.gameObject.activeSelf)
		{
			this._tableGoldToken.Reposition();
		}
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The serialized references are assigned in the Unity inspector. They are not set anywhere in
	/// this code.
	/// </summary>
	[SerializeField]
	private UITable _table;

	[SerializeField]
	private UITable _tableGoldToken;

	[SerializeField]
	private UISprite _imgDoubt;

	[SerializeField]
	private UISprite _imgDeath;

	[SerializeField]
	private UISprite _imgThisSuspicionMeter;

	[SerializeField]
	private UISprite _imgOppositeSuspicionMeter;

	[SerializeField]
	private UILabel _labelGameOver;

	[SerializeField]
	private UILabel _labelDoubt;

	[SerializeField]
	private UILabel _labelDeath;

	[SerializeField]
	private UILabel _labelGoldTip;

	[SerializeField]
	private UILabel _labelToken;

	[SerializeField]
	private UILabel _winRate;
}
