/*
 * Drives a progress bar from workout messages: the bar is hidden at start and when a workout ends,
 * shown when one begins, and set from each step's percentComplete in all four breathing phases.
 * The handlers are private and have no callers in the class; their names match the messages they
 * answer.
 */
using UnityEngine;

public class PhaseDurationResponder : MonoBehaviour {

    private UIProgressBar progressBar_;

	// Use this for initialization
	void Start () {
        // Start has to run before any step message arrives, or progressBar_ is still null when a
        // handler writes Value.
        progressBar_ = (UIProgressBar)gameObject.GetComponent("UIProgressBar");
        progressBar_.Hide(true);
	}
    private void workoutDidBegin(Workout ev) {
        progressBar_.Hide(false);
    }
    private void workoutDidEnd(Workout ev) {
        progressBar_.Hide(true);
    }
    /// <summary>
    /// Each phase handler writes the same field, so the bar always shows the progress of whichever
    /// step reported last.
    /// </summary>
    private void inhaleStepDidProgress(ActivityProgressNotificationData ev) {
        progressBar_.Value = ev.percentComplete;
    }
    private void exhaleStepDidProgress(ActivityProgressNotificationData ev) {
        progressBar_.Value = ev.percentComplete;
    }
    private void inhaleRetainStepDidProgress(ActivityProgressNotificationData ev) {
        progressBar_.Value = ev.percentComplete;
    }
    private void exhaleRetainStepDidProgress(ActivityProgressNotificationData ev) {
        progressBar_.Value = ev.percentComplete;
    }
    /// <summary>
    /// Inverts its argument: true turns off every Renderer on this object and its children, and
    /// false turns them back on.
    /// </summary>
    private void hide(bool b)
    {
        Component[] renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
        for (int i = 0; i < renderers.Length; i++)
        {
            ((Renderer)renderers[i]).enabled = b == true ? false : true;
        }
    }
}
