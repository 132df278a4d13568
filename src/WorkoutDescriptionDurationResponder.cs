/*
 * Shows the selected workout's total length as m:ss at 0.6 alpha, and hides it while a workout
 * runs.
 */
using UnityEngine;

public class WorkoutDescriptionDurationResponder : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.0f));
	}

    private void workoutDidChange(Workout ev) {
        float totalDuration = ev.duration();
        // Fractions are dropped; for example, 125.7 s gives 2 minutes and 5 seconds, which shows
        // as "2:05". D1 allows more digits once minutes pass 9.
        int minutes = (int)(totalDuration / 60f);
        int seconds = (int)(totalDuration - minutes * 60);
        ((SpriteText)GetComponent("SpriteText")).Text = minutes.ToString("D1")+":"+seconds.ToString("D2");
    }

    private void workoutDidBegin(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 0.35f));
    }
    private void workoutDidEnd(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.35f));
    }
}
