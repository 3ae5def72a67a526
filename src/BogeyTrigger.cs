/*
 * Switches the animator state machine found on the assigned bogey transform to the "#bogey" state
 * whenever a collider enters this object's trigger.
 */
using UnityEngine;
using RenvaTra;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;

public class BogeyTrigger : PVMonoBehaviour
{
    public Transform bogey;
    AnimatorStateMachine animator;

    protected override void OnValidation(OperationResultHandler pResultHandler)
    {
        AssertNotNull(bogey, "Bogey Transform");

        animator = bogey.GetComponent<AnimatorStateMachine>();
    }

    void OnTriggerEnter(Collider col)
    {
        animator.SetState("#bogey");
    }
}
