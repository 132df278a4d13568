/*
 * Spins this object about its Y axis every frame and logs a press only while it holds the primary
 * position. The visualCueIsPrimary and visualCueIsSecondary messages set that flag.
 */
using UnityEngine;

public class SocialIndicatorResponder : MonoBehaviour {

    public float rotationalSpeed;
    private bool inPrimaryPosition_ = false;

	// Use this for initialization
	void Start () {
	
	}
	
    /// <summary>
    /// Presses are ignored unless the last cue message marked this object primary.
    /// </summary>
    private void OnMouseUp() {
        if(inPrimaryPosition_) {
            Debug.Log("social indicator was pressed");
        }
    }

    private void visualCueIsPrimary() {
        inPrimaryPosition_ = true;
    }
    private void visualCueIsSecondary() {
        inPrimaryPosition_ = false;
    }

	// Update is called once per frame
	void Update () {
	    // rotationalSpeed is in degrees per second, scaled by frame time; for example, 90 gives a
	    // quarter turn each second at any frame rate.
	    transform.Rotate(0f, rotationalSpeed * Time.deltaTime, 0f);
	}
    private void workoutDidBegin(Workout ev) {
    }
    private void workoutDidEnd(Workout ev) {
    }
}
