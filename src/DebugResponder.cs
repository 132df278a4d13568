/*
 * Writes a console line for each workout, exercise, repetition and breathing-step notification it
 * receives. The four step-progress handlers log identical text, so the log does not show which
 * phase reported. All other handlers print only the event's name, plus the exercise name or
 * repetition number where one is passed.
 */
using UnityEngine;

public class DebugResponder : MonoBehaviour {

    void inhaleStepDidProgress(ActivityProgressNotificationData ev)
    {
        // The percent field is printed as received, not scaled; the dial code treats the same
        // field as running up to 1.0.
        Debug.Log("exercise elapsed:" + ev.elapsedExerciseTime + 
                    "  - percent:" + ev.percentExerciseComplete + "%");
    }
    
    void exhaleStepDidProgress(ActivityProgressNotificationData ev)
    {
        Debug.Log("exercise elapsed:" + ev.elapsedExerciseTime + 
                    "  - percent:" + ev.percentExerciseComplete + "%");
    }

    void inhaleRetainStepDidProgress(ActivityProgressNotificationData ev)
    {
        Debug.Log("exercise elapsed:" + ev.elapsedExerciseTime + 
                    "  - percent:" + ev.percentExerciseComplete + "%");
    }
     
    void exhaleRetainStepDidProgress(ActivityProgressNotificationData ev)
    {
        Debug.Log("exercise elapsed:" + ev.elapsedExerciseTime + 
                    "  - percent:" + ev.percentExerciseComplete + "%");
    }
    
    void workoutDidChange(Workout ev)
    {
        Debug.Log("Workout did change");
    }

    void workoutDidBegin(Workout ev)
    {
        Debug.Log("Workout did begin");
    }
    
    void workoutExerciseDidBegin(WorkoutExercise ev)
    {
        // duration() is called for each message; its result is logged next to the exercise name.
        Debug.Log("Workout exercise did begin: " + ev.name + " (duration: " + ev.duration() + ")"); 
    }
    
    /// <summary>
    /// Receives a bare repetition number rather than a notification object.
    /// </summary>
    void workoutExerciseRepetitionDidChange(int rep)
    {
        Debug.Log("Workout exercise repetition did change: " + rep); 
    }
    
    void workoutExerciseDidEnd(WorkoutExercise ev)
    {
        Debug.Log("Workout exercise did end: " + ev.name); 
    }
    
    void workoutDidEnd(Workout ev)
    {
        Debug.Log("Workout did end");
    }

    void inhaleStepDidBegin(InhaleActivity ev)
    {
        Debug.Log("   inhale step did begin");
    }

    void inhaleStepDidEnd(InhaleActivity ev)
    {
        Debug.Log("   inhale step did end");
    }

    void inhaleRetainStepDidBegin(InhaleRetainActivity ev)
    {
        Debug.Log("   inhale retain step did begin");
    }
     
    void inhaleRetainStepDidEnd(InhaleRetainActivity ev)
    {
        Debug.Log("   inhale retain step did end");
    }
     
    void exhaleStepDidBegin(ExhaleActivity ev)
    {
        Debug.Log("   exhale step did begin");
    }
    
    void exhaleStepDidEnd(ExhaleActivity ev)
    {
        Debug.Log("   exhale step did end");
    }
     
    void exhaleRetainStepDidBegin(ExhaleRetainActivity ev)
    {
        Debug.Log("   exhale retain step did begin");
    }
     
    void exhaleRetainStepDidEnd(ExhaleRetainActivity ev)
    {
        Debug.Log("   exhale retain step did end");
    }
}
