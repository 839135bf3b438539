/*
 * Stretches a reload state so it lasts the ReloadDuration float, then restores the animator's
 * previous speed when the state exits.
 */
using UnityEngine;

public class PersonRifleReloadBehaviour : StateMachineBehaviour
{
	private float oldSpeed = 1f;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		oldSpeed = animator.speed;
		float reloadDuration = animator.GetFloat("ReloadDuration");
		if (reloadDuration > 0f && stateInfo.length > 0f)
		{
			// Example: a 2-second clip with a 4-second ReloadDuration gives speed 0.5.
			animator.speed = stateInfo.length / reloadDuration;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.speed = oldSpeed;
	}
}
