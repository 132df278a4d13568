using UnityEngine;

/// <summary>
/// The inhale retain phase. Begin, end and progress are broadcast to the notification target as
/// inhaleRetainStepDidBegin(this), inhaleRetainStepDidEnd(this) and inhaleRetainStepDidProgress(data);
/// the other hooks are empty.
/// </summary>
public class InhaleRetainActivity : ActivityStep {
  public InhaleRetainActivity(string n, float d, int r) : base() {
    name = n;
    duration = d;
    ratio = r;
  }
  
	override 
  public void stepWillBegin(GameObject notificationTarget) {}
	override 
  public void stepDidBegin(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage("inhaleRetainStepDidBegin", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepWillPause(GameObject notificationTarget) {}
	override 
  public void stepDidPause(GameObject notificationTarget) {}
	override 
  public void stepWillEnd(GameObject notificationTarget) {}
	override 
  public void stepDidEnd(GameObject notificationTarget) {
    notificationTarget.BroadcastMessage("inhaleRetainStepDidEnd", this, SendMessageOptions.DontRequireReceiver);
  }
	override 
  public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage) {
    progressNotificationData.elapsedTime = inProcessTime;
    progressNotificationData.percentComplete = inProcessPercentage;
    progressNotificationData.elapsedExerciseTime = inProcessExerciseTime;
    progressNotificationData.percentExerciseComplete = inProcessExercisePercentage;
    notificationTarget.BroadcastMessage("inhaleRetainStepDidProgress", progressNotificationData, SendMessageOptions.DontRequireReceiver);
  }
  
}
