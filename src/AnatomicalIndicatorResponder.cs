/*
 * Animates a breathing indicator in time with workout step messages, and manages its opacity
 * slider and its place on screen. A SuperSprite switches between four child phase sprites, and a
 * separate lungs sprite follows along. Each step handler sets framerates so that one clip fills
 * the step's duration. Opacity is loaded from the user options in Start, applied by setOpacity and
 * reported to ApplicationController when the slider moves. swapIndicatorWasSelected tweens the
 * indicator between centre and corner anchors and sets inPrimaryPosition_, which decides whether a
 * tap shows the slider.
 */
using UnityEngine;
using System.Collections;

public class AnatomicalIndicatorResponder : MonoBehaviour {

    const float retainPlayRate = 0.5f;

    public PackedSprite lungs;
    public GameObject shadow;

    public UISlider opacitySlider;
    public GameObject sliderGUI;

    public Transform upperLeftAnaPosition;
	public Transform upperLeftLungsPosition;
	public Transform upperLeftShadowPosition;

	public Transform anaCenterPosition;
	public Transform lungCenterPosition;
	public Transform shadowCenterPosition;

    /// <summary>
    /// True while the indicator is centred; OnMouseUp toggles the slider only in this state.
    /// </summary>
    private bool inPrimaryPosition_;
    private bool sliderShown;

    private SuperSprite sprite_;
    private PackedSprite idleSprite_;
    private PackedSprite inhaleSprite_;
    private PackedSprite exhaleSprite_;
    private PackedSprite retainSprite_;

    /// <summary>
    /// Length of the current inhale retain, read by the progress handler; -1 until the first retain
    /// begins.
    /// </summary>
    float storedRetainTime_;

	void Start() {
        storedRetainTime_ = -1;

        inPrimaryPosition_ = true;

        sprite_ = (SuperSprite)gameObject.GetComponent("SuperSprite");
        
        // Children named inhale, exhale, idle and retain must exist, since their components are
        // used without a check.
        inhaleSprite_ = (PackedSprite)transform.FindChild("inhale").GetComponent("PackedSprite");
        exhaleSprite_ = (PackedSprite)transform.FindChild("exhale").GetComponent("PackedSprite");
        idleSprite_ = (PackedSprite)transform.FindChild("idle").GetComponent("PackedSprite");
        retainSprite_ = (PackedSprite)transform.FindChild("retain").GetComponent("PackedSprite");

        // Restores the saved opacity and pushes it to all four phase sprites before the first
        // animation plays.
        opacitySlider.Value = UserOptionsManager.sharedManager.anatomicalOpacity;
        setOpacity(opacitySlider.Value);

        sprite_.PlayAnim("idle");
        lungs.SetCurFrame(0);

        sliderShown = false;
        sliderGUI.SetActiveRecursively(sliderShown);
        // Reads back the idle sprite's alpha, which setOpacity has just set, so the slider matches
        // what is drawn.
        opacitySlider.Value = idleSprite_.color.a;
    }

    /// <summary>
    /// yield return 0 puts the work off by a frame; the sprites are updated first, then
    /// ApplicationController gets the new value.
    /// </summary>
    IEnumerator updateOpacity(float opacity) {
        yield return 0;
            setOpacity(opacity);
            ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).anatomicalOpacityDidChange(opacity);
        yield return 0;
    }

    void didChangeOpacity(float opacity) {
        StartCoroutine(updateOpacity(opacity));   
    }

    /// <summary>
    /// A tap while centred toggles the slider; if the slider is enabled, it is reset to the stored
    /// option, and that value is passed to the controller.
    /// </summary>
    void OnMouseUp() {
       if (inPrimaryPosition_) {
            sliderGUI.SetActiveRecursively(!sliderGUI.active);

            if (opacitySlider.enabled) {
                opacitySlider.Value = UserOptionsManager.sharedManager.anatomicalOpacity;
                ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).opacityChanged(opacitySlider.Value);
            }
        }
    }

    /// <summary>
    /// When the options panel is hidden, it is shrunk to zero, activated, and after one frame
    /// brought in; when it is visible, it is dismissed.
    /// </summary>
    IEnumerator showOptions() {
        bool vis = transform.FindChild("optionsPanel").gameObject.active;
        if (!vis) {
            transform.FindChild("optionsPanel").transform.localScale = new Vector3(0f, 0f, 0f);
            transform.FindChild("optionsPanel").gameObject.SetActiveRecursively(true);
            
            yield return 1;

            UIPanel panel = (UIPanel)transform.FindChild("optionsPanel").GetComponent("UIPanel");
            panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        } else {
            UIPanel panel = (UIPanel)transform.FindChild("optionsPanel").GetComponent("UIPanel");
            panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        }
    }

    public void setOpacity(float v) {
        // One alpha is applied to all four phase sprites, so they always share an opacity; the
        // slider then shows v, which the controller stores after this.
        Color c = inhaleSprite_.renderer.material.color;
        c.a = v;

        idleSprite_.renderer.material.color = c;
        inhaleSprite_.renderer.material.color = c;
        exhaleSprite_.renderer.material.color = c;
        retainSprite_.renderer.material.color = c;
        
        opacitySlider.Value = v;
    }

	void visualCueIsPrimary() {
        inPrimaryPosition_ = true;
	}

    /// <summary>
    /// Moving the indicator aside also dismisses an open options panel.
    /// </summary>
    void visualCueIsSecondary() {
        inPrimaryPosition_ = false;
        
        if (transform.FindChild("optionsPanel").gameObject.active) {
            UIPanel panel = (UIPanel)transform.FindChild("optionsPanel").GetComponent("UIPanel");
            panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        }
    }

    void workoutDidBegin(Workout ev) {
        
    }

    void workoutDidPause(Workout ev) {
        sprite_.PauseAnim();
        lungs.PauseAnim();
    }

    /// <summary>
    /// Goes back to the idle clip and rewinds the lungs to frame 0, so the next workout starts from
    /// empty lungs.
    /// </summary>
    void workoutDidEnd(Workout ev) {
        sprite_.PlayAnim("idle");
        lungs.StopAnim();
        lungs.SetCurFrame(0);
    }

    void inhaleStepDidBegin(InhaleActivity ev) {
        sprite_.PlayAnim("inhale");
        // The rate is 23 frames over the step's length, so the clip ends with the step; a 4 s
        // inhale gives 5.75 fps.
        inhaleSprite_.SetFramerate(23.0f / ev.duration);

        lungs.PlayAnim("inhale");
        // The lungs clip uses 24 frames over the same duration.
        lungs.SetFramerate(24.0f / ev.duration);
    }

    void inhaleStepDidEnd(InhaleActivity ev) {
        sprite_.PauseAnim();
        lungs.PauseAnim();
    }

    void exhaleStepDidBegin(ExhaleActivity ev) {
        sprite_.PlayAnim("exhale");
        exhaleSprite_.SetFramerate(21.0f / ev.duration);

        // The lungs run their inhale clip backward at the same rate, so they empty over the exhale
        // exactly as they filled.
        lungs.PlayAnimInReverse("inhale");
        lungs.SetFramerate(24.0f / ev.duration);
    }

    void inhaleRetainStepDidBegin(InhaleRetainActivity ev) {
        sprite_.PlayAnim("retain");
        // Stored so that inhaleRetainStepDidProgress knows when the retain will end.
        storedRetainTime_ = ev.duration;
    }

    void inhaleRetainStepDidEnd(InhaleRetainActivity ev) {

    }

    void inhaleRetainStepDidProgress(ActivityProgressNotificationData data) {
        // The retain clip plays for 0.6 s, holds, and resumes for the final 0.8 s. For a 5 s
        // retain it holds from 0.6 s to 4.2 s. For a 1 s retain the hold point (0.2 s) comes
        // before 0.6 s, so the clip never pauses.
        if (data.elapsedTime >= 0.6f && data.elapsedTime < (storedRetainTime_ - 0.8f)) {
            sprite_.PauseAnim();
        } else if (data.elapsedTime >= (storedRetainTime_ - 0.8f)) {
            sprite_.UnpauseAnim();
        }
    }

    void exhaleStepDidEnd(ExhaleActivity ev) {
	    sprite_.PauseAnim();
        lungs.PauseAnim();
    }

    /// <summary>
    /// Moves and scales the indicator, lungs and shadow to the corner or centre anchor transforms
    /// over 1 s with cubic easing. The corner move hides the slider and clears the primary flag;
    /// the centre move sets the flag again.
    /// </summary>
    void swapIndicatorWasSelected(bool moveToCorner) {
    	if (moveToCorner) {
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", upperLeftAnaPosition.transform,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.MoveTo(lungs.gameObject, iTween.Hash(
				"position", upperLeftLungsPosition.transform,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.MoveTo(shadow.gameObject, iTween.Hash(
				"position", upperLeftShadowPosition.transform,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.ScaleTo (lungs.gameObject, iTween.Hash(
				"scale", upperLeftLungsPosition.localScale,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", upperLeftAnaPosition.localScale,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.ScaleTo (shadow.gameObject, iTween.Hash(
				"scale", upperLeftShadowPosition.localScale,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            sliderGUI.SetActiveRecursively(false);
            inPrimaryPosition_ = false;
		} else {
            iTween.MoveTo(gameObject, iTween.Hash(
				"position", anaCenterPosition.transform,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.MoveTo(lungs.gameObject, iTween.Hash(
				"position", lungCenterPosition.transform,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.MoveTo(shadow.gameObject, iTween.Hash(
				"position", shadowCenterPosition.transform,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.ScaleTo (lungs.gameObject, iTween.Hash(
				"scale", lungCenterPosition.localScale,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", anaCenterPosition.localScale,
				"time", 1f,
				"easetype", iTween.EaseType.easeInOutCubic));

            iTween.ScaleTo(shadow.gameObject, iTween.Hash(
	             "scale", shadowCenterPosition.localScale,
	             "time", 1f,
	             "easetype", iTween.EaseType.easeInOutCubic));

            inPrimaryPosition_ = true;
		}
    }
}
