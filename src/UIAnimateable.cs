/*
 * Base for animated UI pieces: by default it has nothing to show, and ShowNow and End only set and
 * clear the animating flag.
 */
using System;
using UnityEngine;

public class UIAnimateable : MonoBehaviour {
    protected Action onEndedAnims;
    public bool animating;
    public bool concurrent;

    public virtual bool HasAnimationToShow() {
        return false;
    }

    public virtual void ShowNow() {
        animating = true;
    }

    public virtual void End() {
        animating = false;
    }
}
