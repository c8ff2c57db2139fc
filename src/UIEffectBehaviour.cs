/*
 * Ends a UIMecanimEffect when an animator state exits. It looks for the effect on the animator's
 * own object first, then on its parent.
 */
using UnityEngine;

public class UIEffectBehaviour : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UIMecanimEffect mecanimEffect = animator.GetComponent<UIMecanimEffect>();
		if (mecanimEffect == null)
		{
			mecanimEffect = animator.transform.parent.GetComponent<UIMecanimEffect>();
		}
		if (mecanimEffect != null)
		{
			mecanimEffect.OnFinished();
		}
	}
}
