/*
 * Clears the shared rolling and prone flags, which PlayerAnimator then copies into its Animator
 * bools.
 */
using UnityEngine;

public class AtomicAnimationEventComponent : MonoBehaviour
{
    //on animation end invoked by AnimationController

    public AnimationVariablesSO Anim;

    void Anim_Roll_End() {
        Anim.IsRollingVariable.SetValue(false);
    }

    void Anim_Prone_End() {
        Anim.IsProneVariable.SetValue(false);
    }
}
