/*
 * Fires the "Start" animator trigger so the tap effect plays each time it is shown.
 */
using UnityEngine;

namespace Features.ScreenTap
{
    public class ScreenTapObject : MonoBehaviour
    {
        [SerializeField] private Animator animator = null;

        public void PlayAnimation()
        {
            animator.SetTrigger("Start");
        }
    }
}
