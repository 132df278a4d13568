/*
 * Counts down the time left in a running workout as m:ss. Begin caches the workout's duration and
 * shows the full length. Each progress message subtracts elapsedTime from that cached value.
 * Pause-between-exercise messages show "pausing" with their own time, and end clears the text.
 */
using UnityEngine;

/// <summary>
/// This is used to count to display the time left in a workout.
/// </summary>
public class WorkoutDurationResponder : MonoBehaviour {

    private Workout workout_;
    /// <summary>
    /// Set only in workoutDidBegin, so progress messages before a workout begins count from zero.
    /// </summary>
    private float workoutDuration_;

	// Use this for initialization
	void Start () {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}

    private void workoutDidProgress(ActivityProgressNotificationData ev) {
        // The added second keeps the display off 0:00 until the end; for example, with 60 s total
        // and 59.5 elapsed, 1.5 left shows "0:01".
        float timeLeft = workoutDuration_ - ev.elapsedTime +1;
        int minutes = (int)(timeLeft / 60f);
        int seconds = (int)(timeLeft - minutes * 60);
        ((SpriteText)GetComponent("SpriteText")).Text = minutes.ToString("D1")+":"+seconds.ToString("D2");
    }
    private void pauseBetweenExerciseDidProgress(float timeLeft) {
        int minutes = (int)(timeLeft / 60f);
        int seconds = (int)(timeLeft - minutes * 60);
        ((SpriteText)GetComponent("SpriteText")).Text = "pausing "+minutes.ToString("D1")+":"+seconds.ToString("D2");
    }
    private void workoutDidBegin(Workout ev) {
        workout_ = ev;
        workoutDuration_ = workout_.duration();

        float totalDuration = workoutDuration_;
        int minutes = (int)(totalDuration / 60f);
        int seconds = (int)(totalDuration - minutes * 60);
        ((SpriteText)GetComponent("SpriteText")).Text = minutes.ToString("D1")+":"+seconds.ToString("D2");
    }
    private void workoutDidEnd(Workout ev) {
        workout_ = null;
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
    }
}
