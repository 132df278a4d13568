/*
 * Runs a five-choice survey panel shown before and after a workout. A radio-button message records
 * answerValue_ as 1 to 5, and submit acts only when some button is on. startWorkout picks the
 * path: before a session the panel reports the answer, shows the starting text, waits 1.5 s and
 * starts the workout; after a session it only reports the answer. Both paths reset the buttons and
 * hide the panel. setUpSurvey with an empty question skips the panel and flips the same flag.
 */
using UnityEngine;
using System.Collections;

public class surveyPanelResponder : MonoBehaviour {
	public SpriteText questionText;
	public SpriteText submitText;
	public UIRadioBtn button1;
	public UIRadioBtn button2;
	public UIRadioBtn button3;
	public UIRadioBtn button4;
	public UIRadioBtn button5;
	private int answerCount = 0;

	private int answerValue_;
	public int answerValue
	{
		get{ return answerValue_; }
	}

	/// <summary>
	/// True means the next submit is treated as the survey before a session.
	/// </summary>
	private bool startWorkout;
	// Use this for initialization
	void Start () {
		answerCount = 0;
		startWorkout = true;
		submitText.Text = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.submit;
	}

	/// <summary>
	/// Checks the buttons' own Value, not answerValue_, so a reset panel with answerValue_ -1
	/// cannot be submitted.
	/// </summary>
	bool anySelected()
	{
		bool anyOn = false;
		if(button1.Value || 
			button2.Value ||
			button3.Value ||
			button4.Value ||
			button5.Value)
		{
			anyOn = true;
		}
		return anyOn;
	}

	void didSelectSubmitSurvey()
	{
		if(anySelected())
		{
			if(startWorkout)
			{
				StartCoroutine(delayedStart());
			}
			else
			{
				GameObject.Find("Application").GetComponent<ApplicationController>().surveyAfterDidFinish(answerValue_);
				resetValues();
				gameObject.SetActiveRecursively(false);
			}
			// Flips between the survey before a session and the one after it.
			startWorkout = !startWorkout;
		}
	}

	void resetValues()
	{
		// -1 marks that no answer has been chosen yet.
		answerValue_ = -1;
		button1.Value = false;
		button2.Value = false;
		button3.Value = false;
		button4.Value = false;
		button5.Value = false;
	}
	
	IEnumerator delayedStart()
	{
		submitText.Text = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.starting;
		// The answer is reported before the 1.5 s wait, and the workout starts only after it.
		GameObject.Find("Application").GetComponent<ApplicationController>().surveyBeforeDidFinish(answerValue_);
		yield return new WaitForSeconds(1.5f);
		GameObject.Find("Application").GetComponent<ApplicationController>().startWorkout();
		// Puts the submit label back so the panel shows it the next time it opens.
		submitText.Text = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.submit;
		resetValues();
		gameObject.SetActiveRecursively(false);
		yield return 0;
	}

	public void setUpSurvey(int answerNumber_, string questionText_)
	{
		questionText.Text = questionText_;
		answerCount = answerNumber_;
		// An empty question skips this survey: the flag flips first, and the workout starts only
		// if the flipped value is true.
		if(questionText.Text == string.Empty)
		{
			gameObject.SetActiveRecursively(false);
			startWorkout = !startWorkout;
			if(startWorkout)
			{
				GameObject.Find ("Application").GetComponent<ApplicationController>().startWorkout();
			}
		}
	}
	void radioButtonOneWasPressed()
	{
		button1.Value = true;
		answerValue_ = 1;
	}
	
	void radioButtonTwoWasPressed()
	{
		button2.Value = true;
		answerValue_ = 2;
	}
	
	void radioButtonThreeWasPressed()
	{
		button3.Value = true;
		answerValue_ = 3;
	}
	
	void radioButtonFourWasPressed()
	{
		button4.Value = true;
		answerValue_ = 4;
	}
	
	void radioButtonFiveWasPressed()
	{
		button5.Value = true;
		answerValue_ = 5;
	}

	public void workoutStopped()
	{
	}
}
