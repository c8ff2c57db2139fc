/*
 * Shows a day-count banner with one weather icon per day, driven by an Animator. Play fills the
 * label, gauge and icon tints, then turns on the animation. OnFinished hides it, runs the stored
 * callback through the base class and despawns the object.
 */
using UnityEngine;

public class DayInfoMsg : UIMecanimEffect
{
	[SerializeField]
	private UILabel dayLabel;

	[SerializeField]
	private UISprite[] weatherIcons;

	[SerializeField]
	private UISprite todaySign;

	[SerializeField]
	private UISprite dayGauge;

	[SerializeField]
	private Animator animRoot;

	private void Awake()
	{
		for (int i = 0; i < weatherIcons.Length; i++)
		{
			weatherIcons[i].spriteName = WeatherManager.Instance.FindWeatherIconName(i + 1);
		}
		animRoot.gameObject.SetActive(value: false);
	}

	public void Play(int day, System.Action callback)
	{
		dayLabel.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_DAYCOUNT"), day);
		// Day 1 fills 0.1 and day 3 fills (2 / 5) + 0.1 = 0.5.
		dayGauge.fillAmount = (float)(day - 1) / 5f + 0.1f;
		for (int i = 0; i < weatherIcons.Length; i++)
		{
			Color color = default(Color);
			if (i < day - 1)
			{
				color = UIColor.DarkBrown;
				color.a = 0.2f;
			}
			else if (i == day - 1)
			{
				color = UIColor.DarkBrown;
			}
			else
			{
				color = UIColor.White;
				color.a = 0.5f;
			}
			weatherIcons[i].color = color;
		}
		// day must be between 1 and weatherIcons.Length, or this index throws.
		todaySign.transform.localPosition = weatherIcons[day - 1].transform.localPosition;
		_callback = callback;
		animRoot.gameObject.SetActive(value: true);
	}

	public override void OnFinished()
	{
		animRoot.gameObject.SetActive(value: false);
		base.OnFinished();
		UILoader.Despawn(base.transform);
	}
}
