/*
 * Drives a pie-shaded dial through its material. _Percents holds each breathing phase's share of
 * the exercise duration, _Progress shows the remaining fraction, and the four phase colors come
 * from the skin. exercise_ keeps the exercise last shown, so skin and repetition changes can
 * redraw the shares. The dial's parent is also tweened between a corner and the center, and
 * inPrimaryPosition_ tracks which one for the click handler. Start must run before any
 * notification, because every handler uses pieMaterial_.
 */
using UnityEngine;

public class DialIndicatorResponder : MonoBehaviour
{
    /// <summary>
    /// The object that swapIndicatorWasSelected moves and scales; the two transforms give its
    /// target positions and scales.
    /// </summary>
    public GameObject parent;
    
    public Transform upperRightPosition;
    
    
    public Transform centerPosition;

    /// <summary>
    /// True when centered; gates the click log and is set by the swap and visualCue messages.
    /// </summary>
    private bool            inPrimaryPosition_;

    private WorkoutExercise exercise_;
    
    private Material        pieMaterial_;

    void Start()
    {
        // Reading renderer.material gives this renderer its own material instance, so the shader
        // values set here do not change other objects sharing the asset.
        pieMaterial_ = gameObject.renderer.material;
    }
    
    void OnMouseUp()
    {
        if (inPrimaryPosition_)
        {
            Debug.Log("dial indicator was pressed");
        }
    }
    
    void skinDidChange(AppSkin skin)
    {
        // The colors follow the same phase order as the components of _Percents.
        pieMaterial_.SetColor("_InhaleColor", skin.dialInhaleColor);
        pieMaterial_.SetColor("_InhaleRetainColor", skin.dialInhaleRetainColor);
        pieMaterial_.SetColor("_ExhaleColor", skin.dialExhaleColor);
        pieMaterial_.SetColor("_ExhaleRetainColor", skin.dialExhaleRetainColor);
        
        // Redraws the shares; before any exercise is known, exercise_ is null and nothing changes.
        updateWithExercise(exercise_);
    }
    
    void updateWithExercise(WorkoutExercise exercise)
    {
        if (exercise != null)
        {
            exercise_ = exercise;
            float inhale = 0.0f;
            float inhaleRetain = 0.0f;
            float exhale = 0.0f;
            float exhaleRetain = 0.0f;
            float duration = exercise.duration();
            // For steps of 4, 2, 4 and 2 s, with duration() returning 12, the vector becomes
            // (0.333, 0.167, 0.333, 0.167).
            foreach (WorkoutStep step in exercise.steps)
            {
                if (step is InhaleActivity)
                {
                    // Each share is assigned, not summed: if a phase appears twice, only its last
                    // step's share remains, and phases without a step stay 0.
                    inhale = (step.duration / duration);
                }
                else if (step is InhaleRetainActivity)
                {
                     inhaleRetain = (step.duration / duration);
                }
                else if (step is ExhaleActivity)
                {
                     exhale = (step.duration / duration); 
                }
                else if (step is ExhaleRetainActivity)
                {
                     exhaleRetain = (step.duration / duration); 
                }
            }
            
            pieMaterial_.SetVector("_Percents", new Vector4(inhale, inhaleRetain, exhale, exhaleRetain));
        }
    }
    
    void visualCueIsPrimary()
    {
        inPrimaryPosition_ = true;
    }

    void visualCueIsSecondary()
    {
        inPrimaryPosition_ = false;
    }

    // Update is called once per frame
    void Update () 
    {
    
    }

    void workoutDidChange(Workout ev)
    {
        // Shows the first exercise with a full pie before the workout starts; the session must
        // contain at least one exercise.
        exercise_ = ev.session.exercises[0];
        
        pieMaterial_.SetFloat("_Progress", 1.0f);
        
        updateWithExercise(exercise_);
    }

    void workoutDidBegin(Workout ev)
    {
        // Starting a workout empties the pie until the first progress message arrives.
        pieMaterial_.SetFloat("_Progress", 0.0f);
    }
    
    void workoutDidEnd(Workout ev)
    {
        exercise_ = ev.session.exercises[0];
        
        pieMaterial_.SetFloat("_Progress", 1.0f);
        
        updateWithExercise(exercise_);
       
    }

    void workoutExerciseDidBegin(WorkoutExercise exercise)
    {
        exercise_ = exercise;
        
        updateWithExercise(exercise_);
    }
    
    void workoutExerciseRepetitionDidChange(int rep)
    {
        updateWithExercise(exercise_);
    }
    
    void inhaleStepDidBegin(InhaleActivity ev)
    {

    }

    void inhaleStepDidProgress(ActivityProgressNotificationData ev)
    {
        // The pie shows the fraction still to go: at 0.25 complete, _Progress becomes 0.75.
        pieMaterial_.SetFloat("_Progress", 1.0f - ev.percentExerciseComplete);
    }

     
    void inhaleRetainStepDidBegin(InhaleRetainActivity ev)
    {
    }
     
    void exhaleStepDidBegin(ExhaleActivity ev)
    {

    }
     
    void exhaleStepDidProgress(ActivityProgressNotificationData ev)
    {
        pieMaterial_.SetFloat("_Progress", 1.0f - ev.percentExerciseComplete);
    }
    
    void inhaleRetainStepDidProgress(ActivityProgressNotificationData ev)
    {
        pieMaterial_.SetFloat("_Progress", 1.0f - ev.percentExerciseComplete);
    }
    
    
    void exhaleRetainStepDidBegin(ExhaleRetainActivity ev)
    {
    }
    
    void exhaleRetainStepDidProgress(ActivityProgressNotificationData ev)
    {
        pieMaterial_.SetFloat("_Progress", 1.0f - ev.percentExerciseComplete);
    }

    void workoutDidProgress(ActivityProgressNotificationData ev)
    {
        // Only an exact 1.0 refills the pie; other workout progress values are ignored here.
        if (ev.percentExerciseComplete == 1.0f)
        {
            pieMaterial_.SetFloat("_Progress", 1.0f);
        }
    }
    
    void swapIndicatorWasSelected(bool moveToCorner)
    {
        if (moveToCorner == true)
        {
            // Both tweens take 1 s with the same easing, while inPrimaryPosition_ changes at once,
            // before the motion ends.
            iTween.MoveTo(parent, iTween.Hash("position", upperRightPosition.transform, 
                                "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));
            iTween.ScaleTo(parent, iTween.Hash("scale", upperRightPosition.localScale,
                                "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));
            
            inPrimaryPosition_ = false;
        }
        else
        {
            iTween.MoveTo(parent, iTween.Hash("position", centerPosition.transform, 
                                "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));
            iTween.ScaleTo(parent, iTween.Hash("scale", centerPosition.localScale,
                                "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));
            
            inPrimaryPosition_ = true;
        }
    }
}
