/*
 * Shows the session's scratchName when a workout is chosen, starts hidden, and fades out while a
 * workout runs.
 */
using UnityEngine;

public class WorkoutDescriptionResponder : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 0.0f));
	}

    private void workoutDidChange(Workout ev) {
        // The fade-in happens even when ev is null or the name is empty, and in those cases the
        // previous text stays shown.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0f));
        if(ev != null) {
            if(ev.session.scratchName.Length > 0) {
                ((SpriteText)GetComponent("SpriteText")).Text = ev.session.scratchName;
            }
        }
    }
    private void workoutDidBegin(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 0.35f));
    }
    private void workoutDidEnd(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.35f));
    }
}
