/*
 * Resets animator playback speed to normal whenever a state using this behaviour exits.
 */
using UnityEngine;

public class WeaponReloadBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 1;
    }
}
