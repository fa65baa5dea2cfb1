/*
 * Animator state behaviour that makes the Rigidbody kinematic while the drop state plays. On exit
 * it hands the object back to physics and disables the Animator, so the animation stops driving
 * the transform.
 */
using UnityEngine;

public class DominoDropState : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Rigidbody rb = animator.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }
    }

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        Rigidbody rb = animator.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = false;
            animator.enabled = false;
        }
    }
}
