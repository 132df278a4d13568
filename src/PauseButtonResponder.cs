/*
 * Shows the pause button only while a workout runs. The button starts transparent and disabled,
 * fades to alpha 0.6 and is enabled on begin or resume, and fades out and is disabled on pause or
 * end. Pausing or the menu preparing to appear parks it at y = -10; resume, end and menu dismissal
 * put it back at the y saved in Start.
 */
using UnityEngine;

public class PauseButtonResponder : MonoBehaviour
{
    float initialY_ = 0.0f;

    void Start()
    {
        // Saved before anything moves the button, so later handlers can restore this height.
        initialY_ = transform.position.y;
        
        Color initialColor = renderer.materials[0].color;
        // Only the alpha is zeroed, so the button keeps its color but starts invisible.
        initialColor = new Color(initialColor.r, initialColor.g, initialColor.b, 0.0f);
        renderer.materials[0].color = initialColor;
        
        ((UIButton)GetComponent(typeof(UIButton))).controlIsEnabled = false;
        fadeOutDidComplete();
    }
    
    void skinDidChange(AppSkin skin)
    {
    }
    
    void menuPreparingToAppear()
    {
        Vector3 pos = transform.position;
        // Parks the button out of the way while the menu is shown.
        pos.y = -10.0f;
        transform.position = pos;
    }
    
    void menuPreparingToDisappear()
    {
        Vector3 pos = transform.position;
        pos.y = initialY_;
        transform.position = pos;
    }

    void fadeOutDidComplete()
    {
    }
    
    void workoutDidBegin(Workout ev)
    {
       ((UIButton)GetComponent(typeof(UIButton))).controlIsEnabled = true;
       
       // The fade stops at 0.6 alpha, leaving the button partly transparent during a workout.
       iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.75f));
    }
    
    void workoutDidPause(Workout ev)
    {
        ((UIButton)GetComponent(typeof(UIButton))).controlIsEnabled = false;
       
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.0f, "time", 0.35f));
        
        // move button offscreen so that START button is tappable
        Vector3 pos = transform.position;
        // Same parked height as for the menu; menuPreparingToDisappear or workoutDidResume
        // restores it.
        pos.y = -10.0f;
        transform.position = pos;
    }

    void workoutDidResume(Workout ev)
    {
        ((UIButton)GetComponent(typeof(UIButton))).controlIsEnabled = true;
       
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.6f, "time", 0.35f));
        
        // lower button
        Vector3 pos = transform.position;
        pos.y = initialY_;
        transform.position = pos;
    }
    
    void workoutDidEnd(Workout ev)
    {
        // lower button
        Vector3 pos = transform.position;
        pos.y = initialY_;
        // Restored before the fade-out, so the button is back at its height when the next workout
        // fades it in.
        transform.position = pos;
        
        ((UIButton)GetComponent(typeof(UIButton))).controlIsEnabled = false;
        
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.6f,
                    "oncomplete", "fadeOutDidComplete", "oncompletetarget", gameObject));

    }
}
