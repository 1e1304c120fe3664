/*
 * Passes calls to OnAnimationEvent, such as an animation event naming that method, on to
 * subscribers of animationHandler, and does nothing when there are none.
 */
using UnityEngine;

public class AnimationListener : MonoBehaviour {

    public delegate void AnimationHandler();
    public event AnimationHandler animationHandler;

    private void OnAnimationEvent()
    {
        if (animationHandler != null)
            animationHandler();
    }
}
