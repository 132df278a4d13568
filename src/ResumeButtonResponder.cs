/*
 * Shows a resume button only while a workout is paused. Start makes it invisible and disabled. A
 * pause enables it, fades it in over 0.35 s and puts it at its start height. Resume and end
 * disable it and fade it out, and resume also parks it at y -10. Menu messages park it at -10
 * while the menu shows and restore it afterward.
 */
using UnityEngine;

public class ResumeButtonResponder : MonoBehaviour {

    /// <summary>
    /// Height captured in Start, used to put the button back after it has been parked at y -10.
    /// </summary>
    private float initialY_;

	// Use this for initialization
	void Start () {
        initialY_ = transform.position.y;

        // Sets the first material's alpha to zero right away, so the button is invisible from the
        // first frame without waiting for a tween.
        Color initialColor = renderer.materials[0].color;
        initialColor = new Color(initialColor.r, initialColor.g, initialColor.b, 0f);
        renderer.materials[0].color = initialColor;
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = false;

        fadeOutDidComplete();
	}

    /// <summary>
    /// Parks the button at y -10 so it stays out of the menu's way until menuPreparingToDisappear
    /// restores initialY_.
    /// </summary>
    private void menuPreparingToAppear() {
        Vector3 pos = transform.position;
        pos.y = -10f;
        transform.position = pos;
    }

    private void menuPreparingToDisappear() {
        Vector3 pos = transform.position;
        pos.y = initialY_;
        transform.position = pos;
    }

    private void skinDidChange(AppSkin skin) {
    }
    private void fadeOutDidComplete() {
    }
    private void workoutDidPause(Workout ev) {
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = true;
        // Enabling comes before the fade, so the button can be pressed while it is still fading
        // in.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", 0.35f));
        Vector3 pos = transform.position;
        pos.y = initialY_;
        transform.position = pos;

    }
    private void workoutDidResume(Workout ev) {
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
        // The tween calls fadeOutDidComplete on this object when the fade finishes.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 0.35f, "oncomplete", "fadeOutDidComplete", "oncompletetarget", gameObject));
        Vector3 pos = transform.position;
        pos.y = -10f;
        transform.position = pos;
    }
    /// <summary>
    /// Unlike resume, the button is put back at its start height before it fades out over 0.6 s.
    /// </summary>
    private void workoutDidEnd(Workout ev) {
        Vector3 pos = transform.position;
        pos.y = initialY_;
        transform.position = pos;
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.6f, "oncomplete", "fadeOutDidComplete", "oncompletetarget", gameObject));
    }
}
