using UnityEngine;

/// <summary>
/// The exhale phase. Begin, end and progress are broadcast to the notification target as
/// exhaleStepDidBegin(this), exhaleStepDidEnd(this) and exhaleStepDidProgress(data);
/// the other hooks are empty.
/// </summary>
public class ExhaleActivity : ActivityStep {
  public ExhaleActivity(string n, float d, int r) : base() {
    name = n;
    duration = d;
    ratio = r;
  }
  
	override 
  public void stepWillBegin(GameObject notificationTarget) {}
	override 
  public void stepDidBegin(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage("exhaleStepDidBegin", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepWillPause(GameObject notificationTarget) {}
	override 
  public void stepDidPause(GameObject notificationTarget) {}
	override 
  public void stepWillEnd(GameObject notificationTarget) {}
	override 
  public void stepDidEnd(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage("exhaleStepDidEnd", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage) {
    progressNotificationData.elapsedTime = inProcessTime;
    progressNotificationData.percentComplete = inProcessPercentage;
    progressNotificationData.elapsedExerciseTime = inProcessExerciseTime;
    progressNotificationData.percentExerciseComplete = inProcessExercisePercentage;
    notificationTarget.BroadcastMessage("exhaleStepDidProgress", progressNotificationData, SendMessageOptions.DontRequireReceiver);
  }
  
}
