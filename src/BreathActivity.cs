/*
 * A base class for breathing steps: the constructor stores the step's name, duration, ratio and a
 * message prefix, and the begin, end and progress hooks broadcast prefixed messages to the
 * notification target. DontRequireReceiver means a target with no listener raises no error.
 */
using UnityEngine;

/// <summary>
/// A breathing phase. Begin, end and progress are broadcast to the notification target as
/// <prefix>StepDidBegin(this), <prefix>StepDidEnd(this) and <prefix>StepDidProgress(data);
/// the other hooks are empty.
/// </summary>
public abstract class BreathActivity : ActivityStep {
  /// <summary>
  /// This string is prepended to every message name, so a prefix "X" sends "XStepDidBegin",
  /// "XStepDidEnd" and "XStepDidProgress".
  /// </summary>
  private string prefix_;

  public BreathActivity(string prefix, string n, float d, int r) : base() {
    prefix_ = prefix;
    name = n;
    duration = d;
    ratio = r;
  }
  
	override 
  public void stepWillBegin(GameObject notificationTarget) {}
	override 
  public void stepDidBegin(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage(prefix_ + "StepDidBegin", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepWillPause(GameObject notificationTarget) {}
	override 
  public void stepDidPause(GameObject notificationTarget) {}
	override 
  public void stepWillEnd(GameObject notificationTarget) {}
	override 
  public void stepDidEnd(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage(prefix_ + "StepDidEnd", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage) {
    // Step time and whole-exercise time are sent separately, each as elapsed time and a
    // percentage, in one data object.
    progressNotificationData.elapsedTime = inProcessTime;
    progressNotificationData.percentComplete = inProcessPercentage;
    progressNotificationData.elapsedExerciseTime = inProcessExerciseTime;
    progressNotificationData.percentExerciseComplete = inProcessExercisePercentage;
    notificationTarget.BroadcastMessage(prefix_ + "StepDidProgress", progressNotificationData, SendMessageOptions.DontRequireReceiver);
  }
  
}
