using UnityEngine;

/// <summary>
/// Keeps the latest elapsed time from workout progress and logs the workout when it ends, but only
/// after at least 60 s; the time is truncated, so 75.9 s is logged as 75.
/// </summary>
public class ExerciseLoggerResponder : MonoBehaviour
{
    private float duration_ = 0.0f;
    
    public void appIsReady()
    {
        duration_ = 0.0f;
    }
    
    public void workoutDidBegin(Workout workout)
    {   
        duration_ = 0.0f;
    }
    
    public void workoutDidProgress(ActivityProgressNotificationData data)
    {
        duration_ = data.elapsedTime;
    }
    
    public void workoutDidEnd(Workout workout)
    {
        if (duration_ >= 60.0f)
        {
            WorkoutLog.logWorkout(workout, (int)duration_);
        }
    }
}
