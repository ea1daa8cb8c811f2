/*
 * Toggles the animator's EyesRight flag on each MoveEyes call.
 */
using UnityEngine;

class EyesMover : MonoBehaviour
{
    public Animator EyesAnimator;

    void MoveEyes()
    {
        EyesAnimator.SetBool("EyesRight", !EyesAnimator.GetBool("EyesRight"));
    }
}
