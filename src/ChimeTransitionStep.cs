/*
 * Workout step that holds an AudioClip and logs a message when it begins and when it ends; its
 * other lifecycle callbacks do nothing.
 */
using UnityEngine;

public class ChimeTransitionStep : WorkoutStep {

	/// <summary>
	/// The chime to play.
	/// </summary>
	private AudioClip audioToPlay_;

	public ChimeTransitionStep(AudioClip chimeToPlay) : base() {
		audioToPlay_ = chimeToPlay;
		// Calling ToString throws NullReferenceException for a null clip, so construction fails
		// unless a clip is given.
		audioToPlay_.ToString();
	}

	override 
	public void stepWillBegin(GameObject notificationTarget){}

	override 
	public void stepDidBegin(GameObject notificationTarget) {
		Debug.Log("ChimeTransitionStep: play chime");
	}

	override 
	public void stepWillPause(GameObject notificationTarget){}

	override 
	public void stepDidPause(GameObject notificationTarget){}

	override 
	public void stepWillEnd(GameObject notificationTarget) {}

	override 
	public void stepDidEnd(GameObject notificationTarget) {
		Debug.Log("ChimeTransitionStep: end");
	}

	override 
	public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage) {}

}
