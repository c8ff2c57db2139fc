/*
 * Plays a one-shot Spine animation for a reward, then hides and despawns itself when that
 * animation completes. Play picks the animation from the reward type and camp and shows it on the
 * Effect layer after an optional delay. PlayOnUI shows "earn" on the PopupUI layer right away.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

public class GoldAcquireEffect : MonoBehaviour
{
	public SkeletonAnimation _animGold;

	public void Play(int rewardType, CampType campType = CampType.NONE, float delayTime = 0f)
	{
		string animName = string.Empty;
		switch (rewardType)
		{
		case 0:
			animName = "earn";
			break;
		case 1:
			// Every camp except MOUNTAIN, including NONE, uses the sea animation.
			animName = ((campType != CampType.MOUNTAIN) ? "getFame_sea" : "getFame_mou");
			break;
		}
		MeshRenderer meshRenderer = _animGold.GetComponent<MeshRenderer>();
		meshRenderer.sortingLayerName = "Effect";
		meshRenderer.gameObject.layer = LayerMask.NameToLayer("Effect");
		// It stays hidden until the delay ends, so no stale frame shows before the new animation
		// starts.
		_animGold.gameObject.SetActive(value: false);
		StartCoroutine(PlayAnimation(animName, delayTime));
	}

	public void PlayOnUI()
	{
		MeshRenderer meshRenderer = _animGold.GetComponent<MeshRenderer>();
		string layerName = "PopupUI";
		meshRenderer.sortingOrder = 9;
		meshRenderer.sortingLayerName = layerName;
		meshRenderer.gameObject.layer = LayerMask.NameToLayer(layerName);
		StartCoroutine(PlayAnimation("earn"));
	}

	private IEnumerator PlayAnimation(string animName, float delayTime = 0f)
	{
		yield return new WaitForSeconds(delayTime);
		_animGold.gameObject.SetActive(value: true);
		_animGold.state.SetAnimation(0, animName, loop: false).Complete += delegate
		{
			OnFinished();
		};
	}

	private void OnFinished()
	{
		_animGold.gameObject.SetActive(value: false);
		UILoader.Despawn(base.transform);
	}
}
