/*
 * An Animator-driven tile effect; Play sets its white sprite's width, and finishing runs the
 * callback and despawns.
 */
using UnityEngine;

public class TileExpandEffect : UIMecanimEffect
{
	[SerializeField]
	private UISprite _tileWhiteSprite;

	public void Play(int spriteWidth)
	{
		_tileWhiteSprite.width = spriteWidth;
	}

	public override void OnFinished()
	{
		base.OnFinished();
		UILoader.Despawn(base.transform);
	}
}
