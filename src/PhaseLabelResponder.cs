/*
 * Sets this object's SpriteText to a phase word from the ApplicationController's active language:
 * inhale, exhale, retain for the held inhale, sustain for the held exhale, and paused on pause.
 * Begin, resume and end of a workout clear the label. Step-end and skin messages leave the text as
 * it is, so each word stays until the next phase begins.
 */
using UnityEngine;

public class PhaseLabelResponder : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}

    private void skinDidChange(AppSkin skin) {
    }
    private void workoutDidBegin(Workout ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
    }
    /// <summary>
    /// The Application object and its controller are looked up again on every call, so a language
    /// change shows up at the next phase.
    /// </summary>
    private void workoutDidPause(Workout ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.paused;
    }
    private void workoutDidResume(Workout ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
    }
    private void workoutDidEnd(Workout ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
    }
    private void inhaleStepDidBegin(InhaleActivity ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.inhale;
    }
    /// <summary>
    /// Leaves the text alone, so "inhale" stays up until the next step's begin message replaces it.
    /// </summary>
    private void inhaleStepDidEnd(InhaleActivity ev) {
    }
    private void exhaleStepDidBegin(ExhaleActivity ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.exhale;
    }
    private void exhaleStepDidEnd(ExhaleActivity ev) {
    }
    /// <summary>
    /// A held inhale shows the retain word, while a held exhale shows sustain instead.
    /// </summary>
    private void inhaleRetainStepDidBegin(InhaleRetainActivity ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.retain;
    }
    private void exhaleRetainStepDidBegin(ExhaleRetainActivity ev) {
        ((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.sustain;
    }
}
