/*
 * Gives hover feedback: on hover, a 0.25 s ping-pong tween scales the object to 102% of the scale
 * saved in Awake. Leaving hover or disabling the object restores that scale and stops the tween.
 */
using UnityEngine;

public class CommonDIButton : MonoBehaviour
{
	private Vector3 init_scale;

	private void Awake()
	{
		init_scale = base.transform.localScale;
	}

	private void OnHover(bool isHover)
	{
		if (isHover)
		{
			TweenScale.Begin(base.gameObject, 0.25f, init_scale * 1.02f).style = UITweener.Style.PingPong;
		}
		else
		{
			InactiveAnimation();
		}
	}

	private void OnDisable()
	{
		InactiveAnimation();
	}

	private void InactiveAnimation()
	{
		TweenScale tweenScale = GetComponent<TweenScale>();
		if (tweenScale != null)
		{
			base.transform.localScale = init_scale;
			tweenScale.enabled = false;
		}
	}
}
