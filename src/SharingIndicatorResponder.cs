/*
 * Shows a fixed "Sharing disabled" label at 0.6 alpha when idle, fades it out over 0.35 s when a
 * workout begins, and fades it back when the workout ends.
 */
using UnityEngine;

public class SharingIndicatorResponder : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ((SpriteText)(GetComponent("SpriteText"))).Text = "Sharing disabled";
        // A time of zero applies the 0.6 alpha at once.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.0f));
	}
	
    private void workoutDidBegin(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 0.35f));
    }
    private void workoutDidEnd(Workout ev) {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.35f));
    }
}
