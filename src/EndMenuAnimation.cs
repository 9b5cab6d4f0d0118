using UnityEngine;

/// <summary>
/// Empty state hook; entering this state does nothing from this script.
/// </summary>
public class EndMenuAnimation : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
