/*
 * Drives the begin button's parent object. When a workout begins, it is disabled and faded out,
 * then moved to z 0 once the fade finishes. When the workout ends, it moves back to its z, is
 * enabled and fades in again.
 */
using UnityEngine;

public class BeginButtonResponder : MonoBehaviour {
	// Use this for initialization
	void Start () {
        ((SpriteText)GetComponent(typeof(SpriteText))).Text = string.Empty;
         
         // A time of 0 makes the parent fully opaque at once when the scene starts.
         iTween.FadeTo(gameObject.transform.parent.gameObject, 1.0f, 0);
	}
    
    void fadeOutDidComplete()
    {
        Vector3 pos = (gameObject.transform.parent.gameObject).transform.position;
        pos.z = 0.0f;
        (gameObject.transform.parent.gameObject).transform.position = pos;
    }
    
    void workoutDidBegin(Workout ev)
    {
        ((UIButton)(gameObject.transform.parent.gameObject.GetComponent(typeof(UIButton)))).controlIsEnabled = false;
        
        // iTween calls fadeOutDidComplete on this object after the 0.35 s fade, so the z change
        // waits until the button is invisible.
        iTween.FadeTo(gameObject.transform.parent.gameObject, iTween.Hash("alpha", 0, "time", 0.35f,
                    "oncomplete", "fadeOutDidComplete", "oncompletetarget", gameObject));
    }
    
    void workoutDidEnd(Workout ev)
    {
        Vector3 pos = (gameObject.transform.parent.gameObject).transform.position;
        // Restored before re-enabling and fading in, so the button is back in place while it
        // becomes visible.
        pos.z = -10.26679f;
        (gameObject.transform.parent.gameObject).transform.position = pos;
        
        ((UIButton)(gameObject.transform.parent.gameObject.GetComponent(typeof(UIButton)))).controlIsEnabled = true;
        
        iTween.FadeTo(gameObject.transform.parent.gameObject, iTween.Hash("alpha", 1.0f, "time", 0.35f));
    }
}
