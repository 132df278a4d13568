/*
 * Workout step whose only effect is its duration, set from the constructor. Every lifecycle
 * callback is empty, so it just takes up time, and BarRenderer and DialRenderer size its segment
 * like any other step.
 */
using UnityEngine;

public class DelayTransitionStep : WorkoutStep {
  public DelayTransitionStep(float d) : base() {
    duration = d;
  }
  
	override 
  public void stepWillBegin(GameObject notificationTarget) {}
	override 
  public void stepDidBegin(GameObject notificationTarget) {}
	override 
  public void stepWillPause(GameObject notificationTarget) {}
	override 
  public void stepDidPause(GameObject notificationTarget) {}
	override 
  public void stepWillEnd(GameObject notificationTarget) {}
	override 
  public void stepDidEnd(GameObject notificationTarget) {}
	override 
  public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage) {}
  
}
