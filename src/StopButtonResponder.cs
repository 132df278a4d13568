/*
 * Controls the stop button across a workout. It starts invisible and disabled. When a workout
 * begins it is enabled and fades to 0.6 alpha over 0.75 s. It rises to full alpha while paused,
 * drops back to 0.6 on resume, and on end is disabled and fades out over 0.6 s. Menu messages park
 * it at y -10 and then restore its start height.
 */
using UnityEngine;

public class StopButtonResponder : MonoBehaviour {

    private float initialY_;

	// Use this for initialization
	void Start () {
        initialY_ = transform.position.y;

        // Zeroes the first material's alpha right away, so the button starts hidden, matching its
        // disabled state.
        Color initialColor = renderer.materials[0].color;
        initialColor = new Color(initialColor.r, initialColor.g, initialColor.b, 0f);
        renderer.materials[0].color = initialColor;
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = false;

        fadeOutDidComplete();
	}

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
    private void fadeOutDidComplete() {
    }

    /// <summary>
    /// The button stays enabled through pause and resume and is turned off only when the workout
    /// ends.
    /// </summary>
    private void workoutDidBegin(Workout ev) {
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = true;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.75f));
    }
    private void workoutDidPause(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", 0.35f));
    }
    private void workoutDidResume(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.35f));
    }
    private void workoutDidEnd(Workout ev) {
        ((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.6f, "oncomplete", "fadeOutDidComplete", "oncompletetarget", gameObject));
    }
}
