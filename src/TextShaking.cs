/*
 * Each update of this animator state calls Play on "TextShaking".
 */
using UnityEngine;

public class TextShaking : StateMachineBehaviour
{
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.Play("TextShaking");
    }
}
