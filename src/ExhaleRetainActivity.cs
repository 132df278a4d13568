using UnityEngine;

/// <summary>
/// The exhale retain phase. Begin, end and progress are broadcast to the notification target as
/// exhaleRetainStepDidBegin(this), exhaleRetainStepDidEnd(this) and exhaleRetainStepDidProgress(data);
/// the other hooks are empty.
/// </summary>
public class ExhaleRetainActivity : ActivityStep {
  public ExhaleRetainActivity(string n, float d, int r) : base() {
    name = n;
    duration = d;
    ratio = r;
  }
  
	override 
  public void stepWillBegin(GameObject notificationTarget) {}
	override 
  public void stepDidBegin(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage("exhaleRetainStepDidBegin", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepWillPause(GameObject notificationTarget) {}
	override 
  public void stepDidPause(GameObject notificationTarget) {}
	override 
  public void stepWillEnd(GameObject notificationTarget) {}
	override 
  public void stepDidEnd(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage("exhaleRetainStepDidEnd", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage) {
    progressNotificationData.elapsedTime = inProcessTime;
    progressNotificationData.percentComplete = inProcessPercentage;
    progressNotificationData.elapsedExerciseTime = inProcessExerciseTime;
    progressNotificationData.percentExerciseComplete = inProcessExercisePercentage;
    notificationTarget.BroadcastMessage("exhaleRetainStepDidProgress", progressNotificationData, SendMessageOptions.DontRequireReceiver);
  }
  
}
