/*
 * Shows a slider for anatomical opacity and deactivates itself after 3 s without a button press.
 * Each press moves the slider by 0.1, stores the slider's resulting value in the user options, and
 * passes the same value to the ApplicationController.
 */
using UnityEngine;

public class OpacityResponder : MonoBehaviour
{
    public GameObject anatomicalIndiactor;
    
    private float timeInactive;
   
    void FixedUpdate()
    {
        // In FixedUpdate, deltaTime returns the fixed timestep, so the timer counts physics steps
        // in seconds.
        timeInactive += Time.deltaTime;
        if (timeInactive >= 3.0f)
        {
            // Resetting before deactivation means the panel gets a full 3 s again when it is next
            // shown.
            timeInactive = 0.0f;
            gameObject.SetActiveRecursively(false);
        }
    }
    
    void didSelectOpacityDown()
    {
        transform.FindChild("Slider").GetComponent<UISlider>().Value -= 0.1f;
        // The value is read back from the slider, so the stored and reported numbers are whatever
        // the slider kept after the change.
        UserOptionsManager.sharedManager.anatomicalOpacity = transform.FindChild("Slider").GetComponent<UISlider>().Value;
        
        ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).
            opacityChanged(transform.FindChild("Slider").GetComponent<UISlider>().Value);

        // Any press restarts the 3 s countdown.
        timeInactive = 0.0f;
    }
    
    void didSelectOpacityUp()
    {
        transform.FindChild("Slider").GetComponent<UISlider>().Value += 0.1f;
        UserOptionsManager.sharedManager.anatomicalOpacity = transform.FindChild("Slider").GetComponent<UISlider>().Value;
        
        ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).
            opacityChanged(transform.FindChild("Slider").GetComponent<UISlider>().Value);
  
        timeInactive = 0.0f;
   }
}
