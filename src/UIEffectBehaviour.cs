using UnityEngine;

public class UIEffectBehaviour : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UIMecanimEffect component = animator.GetComponent<UIMecanimEffect>();
		if (component == null)
		{
			// Falls back to the parent for effects whose Animator sits on a child object.
			component = animator.transform.parent.GetComponent<UIMecanimEffect>();
		}
		if (!(component == null))
		{
			component.OnFinished();
		}
	}
}
