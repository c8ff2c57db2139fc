/*
 * Drives the inn entrance's Spine skeletons: the main portal track, a separate enter animation and
 * an effect layer, plus a one-shot quest enter visual and sound. SetPortalAnimation maps an
 * integer state to animations and skips repeats of the last state it applied. After the closing
 * and repair-complete clips it chains the looping "close" animation.
 */
using Spine;
using Spine.Unity;
using System.Diagnostics.Tracing;
using UnityEngine;
using static Spine.AnimationState;
using static UnityEngine.GraphicsBuffer;

public class InnAnimationController : MonoBehaviour
{
	public SkeletonAnimation innAnimation;
	public SkeletonAnimation innEnterAnimation;
	public SkeletonAnimation innEffectAnimation;

	private bool isInnAnimationOpen = false;
	
	private int curInnAnimState;
	// Effect type
	// 1. VfxQuestEnter;
	// 2. sfx_entrance_questEnter_neutral;
	public void ShowInnEffect(int nEffectType)
	{
		switch (nEffectType)
		{
		case 1:
		{
			// The effect is parented to this object and placed 3 units above it in local space.
			GameObject questEnterEffect = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Effects/VfxQuestEnter"), Vector3.zero, Quaternion.identity);
			questEnterEffect.transform.SetParent(base.transform);
			questEnterEffect.transform.localScale = Vector3.one;
			questEnterEffect.transform.localPosition = new Vector3(0f, 3f, 0f);
			break;
		}
		case 2:
			SoundManager.Instance.PlaySoundByName("sfx_entrance_questEnter_neutral");
			break;
		}
	}

	public void SetEnterAnimation(string animationName)
	{
		innEnterAnimation.state.SetAnimation(0, animationName, loop: false);
	}

	public bool SetPortalAnimation(int index)
	{
		// curInnAnimState starts at 0, so a first request for state 0 changes nothing. States 1 to
		// 3 also check isInnAnimationOpen, so closing plays only when open and opening only when
		// closed.
		if (curInnAnimState != index)
		{
			switch (index)
			{
			case 0:
				innAnimation.state.SetAnimation(0, "close", loop: true);
				isInnAnimationOpen = false;
				break;
			case 1:
				if (isInnAnimationOpen)
				{
					TrackEntry trackEntry = innAnimation.state.SetAnimation(0, "closing", loop: false);
					isInnAnimationOpen = false;
					// When the clip finishes, the portal falls back to the looping "close"
					// animation.
					trackEntry.Complete += delegate
					{
						innAnimation.state.SetAnimation(0, "close", loop: true);
					};
				}
                break;
			case 2:
				if (!isInnAnimationOpen)
				{
					innAnimation.state.SetAnimation(0, "opening_blue", loop: false);
					isInnAnimationOpen = true;
				}
                break;
			case 3:
				if (!isInnAnimationOpen)
				{
					innAnimation.state.SetAnimation(0, "opening_green", loop: false);
					isInnAnimationOpen = true;
				}
				break;
			case 4:
				innAnimation.state.SetAnimation(0, "close", loop: true);
				innEffectAnimation.state.SetAnimation(0, "broken_smoke", loop: true);
				isInnAnimationOpen = false;
				break;
			case 5:
				innAnimation.state.SetAnimation(0, "beingRepaired", loop: false);
				innEffectAnimation.state.SetAnimation(0, "default", loop: false);
				break;
			case 6:
				TrackEntry repairCompleteEntry = innAnimation.state.SetAnimation(0, "repairComplete", loop: false);
				isInnAnimationOpen = false;
				SoundManager.Instance.PlaySoundByName("sfx_entrance_repairComplete");
				repairCompleteEntry.Complete += delegate
				{
					innAnimation.state.SetAnimation(0, "close", loop: true);
				};
				break;
			}
			curInnAnimState = index;
		}

		// The result reflects track 0's current entry even when the state was unchanged, so
		// callers can poll until a clip finishes.
		TrackEntry current = innAnimation.AnimationState.GetCurrent(0);
		return current.IsComplete;
	}
}
