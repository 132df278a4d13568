/*
 * Drives a breathing-course selection screen. It keeps index cursors into fixed option lists
 * (durations, breath counts, pause lengths) and into the session library's symptom and custom
 * sessions, then redraws labels, button states and pie-chart shader values from those cursors.
 * Entry is through appIsReady or menuWillAppear, which build the lists via init, and then through
 * the many didSelect... handlers; each handler moves a cursor or edits the current custom
 * exercise, then starts the updateVisuals coroutine with a flag naming what changed. The level
 * cursor covers symptom sessions first, then custom sessions, then one extra slot for creating a
 * session. menuDidDisappear saves custom sessions and hands the chosen session to the application
 * controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handler names such as didSelectPieLeft are not called anywhere in this class, so they are
/// reached from outside it by name. Most handlers finish by broadcasting "customExericseChanged"
/// when the application's active workout uses the session being edited, so other listeners can
/// refresh.
/// </summary>
public class CoursesViewController : MonoBehaviour
{
	public SpriteText levelLabel;
	public SpriteText durationLabel;
	public SpriteText customDurationLabel;
	public SpriteText customPauseLabel;
	public SpriteText bpmLabel;
	public SpriteText customBpmLabel;
	public SpriteText pieLabel; //debug
	public SpriteText freeVersionLevelLabel;
	public SpriteText freeVersionDurationLabel;
	
	public SpriteText stockInhaleCountLabel;
	public SpriteText stockInhaleRetainCountLabel;
	public SpriteText stockExhaleCountLabel;
	public SpriteText stockExhaleRetainCountLabel;
	
	public UITextField customSessionNameTextField;
	public SpriteText customSessionNameEntryField;
	
	/// <summary>
	/// Colours applied by updateMiniPie to mini pie slots that have no exercise yet, so empty slots
	/// look different from filled ones.
	/// </summary>
	public AppSkin disabledPieSkin_;
	
	public SpriteText customInhaleCountLabel;
	public SpriteText customInhaleRetainCountLabel;
	public SpriteText customExhaleCountLabel;
	public SpriteText customExhaleRetainCountLabel;	
	
	private ApplicationController appController_;
	
	public SpriteText inhaleText;
	public SpriteText inhaleRetainText;
	public SpriteText exhaleText;
	public SpriteText exhaleRetainText;
	public SpriteText auxInhaleText;
	public SpriteText auxInhaleRetainText;
	public SpriteText auxExhaleText;
	public SpriteText auxExhaleRetainText;
	
	/// <summary>
	/// When true, updateVisuals draws the current exercise into customEditPie instead of the mini
	/// pies and leaves the focus rings alone; init, didSelectClearCustomPie and
	/// didSelectDoneEditing set it back to false.
	/// </summary>
	private bool editModeEnabled_ = false;
	
	private int inhaleIdx_;
	/// <summary>
	/// Holds "1" to "60", so a ratio's index is its value minus one: ratio 4 sits at index 3.
	/// </summary>
	private List<string> inhaleCounts_;
	
	private int inhaleRetainIdx_;
	/// <summary>
	/// Index 0 holds "-" for "no retain step", so from 1 up a ratio's index equals its value: ratio
	/// 12 sits at index 12.
	/// </summary>
	private List<string> inhaleRetainCounts_;
	
	private int exhaleIdx_;
	private List<string> exhaleCounts_;
	
	private int exhaleRetainIdx_;
	private List<string> exhaleRetainCounts_;
	
	public GameObject commonViews;
	public GameObject stockCourseViews;
	public GameObject customCourseViews;
	public GameObject editCustomViews;
	public GameObject createNewSessionViews;
	public GameObject levelSelector;
	public GameObject stockDurationSelector;
	
	public UISlider easyHardSlider;
	
	public GameObject primaryPie;
	/// <summary>
	/// Cached in init so setSkinOnPie and updatePieWithExercise write to this pie's own material;
	/// reading Renderer.material in Unity gives a per-renderer instance.
	/// </summary>
	private Material primaryPieMaterial_;
	
	public GameObject customEditPie;
	private Material customEditPieMaterial_;
		
	public GameObject[] miniPies;
	/// <summary>
	/// Parallel to miniPies: entry i is the material of miniPies[i], filled in init.
	/// </summary>
	private Material[] miniPiesMaterial_;
	
	public GameObject easyButton;
	public GameObject mediumButton;
	public GameObject hardButton;
	public SpriteText difficultyLabel;
	public GameObject difficultySelector;
	
	public GameObject symptomDescriptionLabel;

    public UIButton pieLeftArrow;
    public UIButton pieRightArrow;
	
	/// <summary>
	/// Ring i is shown only when exerciseIdx_ equals i on a custom level, marking which of the six
	/// pie slots is current.
	/// </summary>
	public GameObject[] miniPieFocusRings;
	
	private int durationIdx_;
	/// <summary>
	/// Minute choices cycled by didSelectDurationLeft/Right; free and lite modes get a single
	/// entry, so the cursor there stays at 0.
	/// </summary>
	private List<string> durations_;
	
	private int customDurationIdx_;
	/// <summary>
	/// Holds "1" to "30" minutes; entries are matched against selectedDuration.ToString(), so a
	/// value such as 2.5 is not found and the lookup returns -1.
	/// </summary>
	private List<string> customDurations_;
	
	private int customPauseDurationIdx_;
	/// <summary>
	/// Holds "0", "5", ... "120" seconds (i * 5 for i from 0 to 24), matched against
	/// pauseDuration.ToString().
	/// </summary>
	private List<string> customPauseDurations_;
	
	private int levelIdx_; //represents beginner, intermediate, advanced, symptom specific, custom
	/// <summary>
	/// Display names for the level cursor. In full mode the order is symptom names, then custom
	/// names, then the create entry, which must line up with the symptom-then-custom offsets used
	/// throughout.
	/// </summary>
	private List<string> levels_;
	
	private int sessionIdx_; //where we are in the sessionlist
	/// <summary>
	/// Points at either the whole symptom list or the whole custom list, chosen by
	/// sessionListFromLevel. For custom levels it is indexed with levelIdx_ minus the symptom
	/// count.
	/// </summary>
	private List<WorkoutSession> sessionList_; //the list of WorkoutSessions for this course, the number of which varies on the level user has selected
	
	/// <summary>
	/// Custom levels keep it between 0 and 5, because the right arrow is enabled only below 5 and
	/// there are six mini pie slots.
	/// </summary>
	private int exerciseIdx_; //within a workoutsession, there are 6 pies. which one we're last on
	
	/// <summary>
	/// It also multiplies stock step ratios for display: a ratio of 2 shows as 8 at HARD.
	/// </summary>
	private int diff_; //2 = EASY, 3 = MEDIUM, 4 = HARD

	private AppSkin activeSkin_;
	
	/// <summary>
	/// Label text captured when the BPM slider is pressed, compared on release to decide whether to
	/// throb the label.
	/// </summary>
	private string bpmBeforeChange_;
	
	private LanguagePack activeLanguage_;
	
	public SpriteText createText;
	public SpriteText newSessionText;
	
	// Use this for initialization
	public void init () 
	{	
		appController_ = GameObject.Find("Application").GetComponent<ApplicationController>();
		
		//load up the predefined options into these lists. these are used to cycle through
		
		editModeEnabled_ = false;
		
		durations_ = new List<string>();
		// Free and lite modes offer only a 7-minute course.
		if ((appController_.appFeatureMode == AppFeatureMode.free) || (appController_.appFeatureMode == AppFeatureMode.lite))
		{
			durations_.Add("7");	
		}
		else
		{
			durations_.Add("5");
			durations_.Add("10");
			durations_.Add("15");
			durations_.Add("20");
			durations_.Add("25");
			durations_.Add("30");
			durations_.Add("40");
			durations_.Add("50");
			durations_.Add("60");
		}
		
		customDurations_ = new List<string>();
		for (int i = 0; i < 30; i++){
			customDurations_.Add((i+1).ToString());
		}
		
		customPauseDurations_ = new List<string>();
		for (int i = 0; i < 25; i++){
			customPauseDurations_.Add((i * 5).ToString());
		}
		
		levels_ = new List<string>();
		// Free mode has one level and lite mode two; languageDidChange later overwrites these
		// entries with localized text at the same positions.
		if (appController_.appFeatureMode == AppFeatureMode.free)
		{
			levels_.Add("Beginner");
		}
		else if(appController_.appFeatureMode == AppFeatureMode.lite)
		{
			levels_.Add("Beginner");
			levels_.Add("Buy full version");
		}
		else
		{
			//append the symptom list
			List<WorkoutSession> customSessions = WorkoutSessionLibrary.sharedManager.customSessions();
			// Symptom names must come before custom names so that level index minus symptom count
			// gives a custom session's index.
			List<WorkoutSession> symptomSessions = WorkoutSessionLibrary.sharedManager.symptomSessions();
		
			for (int i = 0; i < symptomSessions.Count; i ++)
			{
				levels_.Add(symptomSessions[i].name);
			}
		
			for (int i = 0; i < customSessions.Count; i ++)
			{
				levels_.Add(customSessions[i].name);
			}
		
		
			// This last entry is the create slot at index symptomCount + customCount, where
			// updateVisuals shows createNewSessionViews.
			levels_.Add("add new exercise");
		}
		
		inhaleCounts_ = new List<string>();
		for (int i = 1; i < 61; i++)
		{
			inhaleCounts_.Add(i.ToString());
		}
		
		inhaleRetainCounts_ = new List<string>();
		// Starts at 0 so that "-" takes index 0 and every later count's index equals its value.
		for (int i = 0; i < 61; i++)
		{
			inhaleRetainCounts_.Add(i == 0 ? "-" : i.ToString());
		}
		
		exhaleCounts_ = new List<string>();
		for (int i = 1; i < 61; i++)
		{
			exhaleCounts_.Add(i.ToString());
		}
		
		exhaleRetainCounts_ = new List<string>();
		for (int i = 0; i < 61; i++)
		{
			exhaleRetainCounts_.Add(i == 0 ? "-" : i.ToString());
		}
				
		// These caches are used by every later pie update, so init must run before any skin or pie
		// drawing.
		primaryPieMaterial_ = primaryPie.renderer.material;
		
		customEditPieMaterial_ = customEditPie.renderer.material;
		
		miniPiesMaterial_ = new Material[miniPies.Length];
		for (int i = 0; i < miniPies.Length; i ++)
		{
			miniPiesMaterial_[i] = miniPies[i].renderer.material;
		}
		
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		// levelIdx_ still holds its earlier value here; appIsReady loads the saved level only
		// after init returns. Levels past the symptom range get an empty description.
		symptomDescriptionLabel.GetComponent<SpriteText>().Text = levelIdx_ > symptomCount - 1 ? string.Empty : WorkoutSessionLibrary.sharedManager.symptomSessions()[levelIdx_].description;
		
		activeLanguage_ = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage;
	}
	
	/// <summary>
	/// Applies the active skin's four dial colours to the primary pie, the edit pie and each mini
	/// pie.
	/// </summary>
	private void setSkinsOnPies(AppSkin skin)
	{
		setSkinOnPie(skin, primaryPieMaterial_);
		setSkinOnPie(skin, customEditPieMaterial_);
	
		for (int i = 0; i < miniPies.Length; i ++)
		{
			setSkinOnPie(skin, miniPiesMaterial_[i]);
		}
	}
	
	/// <summary>
	/// Writes the four colours into shader properties by name, so the pie shader must declare
	/// exactly these property names.
	/// </summary>
	private void setSkinOnPie(AppSkin skin, Material pie)
	{
		pie.SetColor("_InhaleColor", skin.dialInhaleColor );
		pie.SetColor("_InhaleRetainColor", skin.dialInhaleRetainColor );
		pie.SetColor("_ExhaleColor", skin.dialExhaleColor );
		pie.SetColor("_ExhaleRetainColor", skin.dialExhaleRetainColor );
	}
	
	/// <summary>
	/// The order matters: init builds lists and material caches, skins are applied, saved indexes
	/// are loaded, and then the first redraw is scheduled. Setting activeSkin_ here is also what
	/// lets panelDidBecomeActive start doing work.
	/// </summary>
	public void appIsReady() //interface method
	{
		init();
		
		activeSkin_ = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeSkin;
		setSkinsOnPies(activeSkin_);
		
		levelIdx_ = UserOptionsManager.sharedManager.workoutLevel;
		sessionIdx_ = UserOptionsManager.sharedManager.workoutPattern_course;
		durationIdx_ = UserOptionsManager.sharedManager.workoutDuration_course;
		
		if (appController_.appFeatureMode == AppFeatureMode.free)
		{
			// Free mode has one level and one duration, so zeroing keeps every list lookup in
			// range whatever was saved.
			durationIdx_ = sessionIdx_ = levelIdx_ = 0;
		}
		
		// sessionListFromLevel picks the custom list for any level at or past the symptom count,
		// including the create slot.
		sessionList_ = sessionListFromLevel(levelIdx_);
		
		exerciseIdx_ = 0;
		
		customDurationIdx_ = 0;
		customPauseDurationIdx_ = 0;
		
		// updateVisuals yields before doing anything, so its body runs from the next frame, after
		// diff_ below has been set.
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.all));
		
		// A saved timing of 1 gives diff_ 3 (MEDIUM). A saved value outside 0 to 2 gives a diff_
		// that no case below matches, so nothing is selected.
		diff_ = 2 + UserOptionsManager.sharedManager.workoutTiming_course; //USED to correspond to workoutTiming_course as num in {0, 1, 2}
		
		switch (diff_)
		{
		case 2: //EASY
			difficultyLabel.Text = activeLanguage_.beginner;
			easyButton.SetActiveRecursively(true);
			mediumButton.SetActiveRecursively(false);
			hardButton.SetActiveRecursively(false);
			// didSelectEasy saves the timing again, updates library sessions for that difficulty
			// and schedules another redraw.
			didSelectEasy();
			break;
		case 3: //MEDIUM
			difficultyLabel.Text = activeLanguage_.intermediate;
			easyButton.SetActiveRecursively(false);
			mediumButton.SetActiveRecursively(true);
			hardButton.SetActiveRecursively(false);
			didSelectMedium();
			break;
		case 4: //HARD
			difficultyLabel.Text = activeLanguage_.advanced;
			easyButton.SetActiveRecursively(false);
			mediumButton.SetActiveRecursively(false);
			hardButton.SetActiveRecursively(true);
			didSelectHard();
			break;
		}
		
		// Run again here so that the level labels and fixed texts match the active language after
		// the difficulty setup.
		languageDidChange(((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage);
	}
	
	/// <summary>
	/// Only the free and lite level entries are localized; full-mode entries are session names plus
	/// the fixed create entry, so they are left as they are. It then schedules a full redraw.
	/// </summary>
	public void languageDidChange(LanguagePack newLang) //interface method
	{
		activeLanguage_ = newLang;
		
		if (appController_.appFeatureMode == AppFeatureMode.free)
		{
			levels_[0] = newLang.beginner;
		} 
		else if (appController_.appFeatureMode == AppFeatureMode.lite)
		{
			levels_[0] = newLang.beginner;
			levels_[1] = newLang.buyFullVersion;
			
		}
		
		
		inhaleText.Text = newLang.inhale;
		inhaleRetainText.Text = newLang.retain;
		exhaleText.Text = newLang.exhale;
		exhaleRetainText.Text = newLang.sustain;
		
		createText.Text = newLang.create;
		newSessionText.Text = newLang.newSessionName;
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.all));
	}
	
	/// <summary>
	/// activeSkin_ is assigned only in appIsReady, so before that the Unity object test is false
	/// and this hook does nothing.
	/// </summary>
	public void panelDidBecomeActive(UIPanel panel)
	{
		if (activeSkin_) {
			languageDidChange(((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage);
		
			// Same mapping as in appIsReady: saved timing 0 to 2 becomes diff_ 2 to 4, and the
			// matching didSelect method saves it and updates the library again.
			diff_ = 2 + UserOptionsManager.sharedManager.workoutTiming_course; //USED to correspond to workoutTiming_course as num in {0, 1, 2}
			
			switch (diff_)
			{
			case 2: //EASY
				difficultyLabel.Text = activeLanguage_.beginner;
				easyButton.SetActiveRecursively(true);
				mediumButton.SetActiveRecursively(false);
				hardButton.SetActiveRecursively(false);
				didSelectEasy();
				break;
			case 3: //MEDIUM
				difficultyLabel.Text = activeLanguage_.intermediate;
				easyButton.SetActiveRecursively(false);
				mediumButton.SetActiveRecursively(true);
				hardButton.SetActiveRecursively(false);
				didSelectMedium();
				break;
			case 4: //HARD
				difficultyLabel.Text = activeLanguage_.advanced;
				easyButton.SetActiveRecursively(false);
				mediumButton.SetActiveRecursively(false);
				hardButton.SetActiveRecursively(true);
				didSelectHard();
				break;
			}
			
			createText.Text = activeLanguage_.create;
			newSessionText.Text = activeLanguage_.newSessionName;

			int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
			// True for any level past the symptom range, which includes the create slot as well as
			// custom sessions.
			commonViews.SetActiveRecursively(levelIdx_ > symptomCount - 1);
			
			// In full mode the stock views are hidden and the custom views follow the level range;
			// other modes leave them unchanged here.
			if (appController_.appFeatureMode == AppFeatureMode.full)
			{
				stockCourseViews.SetActiveRecursively(false);
				customCourseViews.SetActiveRecursively(levelIdx_ > symptomCount - 1);
				createNewSessionViews.SetActiveRecursively(false);	
			}
			
			// A null auxInhaleText keeps the edit views hidden whatever editModeEnabled_ says.
			if (auxInhaleText != null)
			{
				editCustomViews.SetActiveRecursively(editModeEnabled_);
			}
			else
			{
				editCustomViews.SetActiveRecursively(false);
			}
			
			for (int i = 0; i < miniPieFocusRings.Length; i++)
			{
				// Only on custom levels does the ring matching the current exercise show; on
				// symptom levels all rings are hidden.
				miniPieFocusRings[i].SetActiveRecursively((levelIdx_ > symptomCount - 1) && (exerciseIdx_ == i));
			}	
		}
	}
	
	/// <summary>
	/// Joins the step ratios with " : ", so steps with ratios 4, 7 and 8 give "4 : 7 : 8"; an
	/// exercise with no steps gives an empty string.
	/// </summary>
	public string stringWithPattern(WorkoutExercise ex)
	{
		string str = string.Empty;
		
		for (int i = 0; i < ex.steps.Count; i ++)
		{
			str += (str.Length > 0 ? " : " : string.Empty) + ex.steps[i].ratio;
		}
		
		return str;
	}
	
	//
	// hooks from the table of contents
	//
	public void menuWillAppear()
	{	
		// Refreshes the option lists each time the menu opens, so custom session names added or
		// removed elsewhere show up.
		init();
	}
	
	/// <summary>
	/// Saves custom sessions, then makes the session under the level cursor the controller's active
	/// session. The create slot matches neither branch below, so it changes nothing.
	/// </summary>
	public void menuDidDisappear()
	{
		editCustomViews.SetActiveRecursively(false);
		
		WorkoutSessionLibrary.sharedManager.persistCustomSessions();
		
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		int customCount = WorkoutSessionLibrary.sharedManager.customSessions().Count;
		
		ApplicationController ctrl = GameObject.Find("Application").GetComponent<ApplicationController>();
		// The symptom branch indexes sessionList_ by levelIdx_ directly, because symptom levels
		// map one to one onto the symptom list.
		if (levelIdx_ <= symptomCount - 1)
		{	
			//DO not allow watered down version to do stock sessions
			if ((appController_.appFeatureMode == AppFeatureMode.lite) && (levelIdx_ == 1))
			{
				return;
			}
			
			//ensures current language
			languageDidChange(((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage);
			
			string sessionName = levels_[levelIdx_];
			
			// scratchName receives the displayed level name, refreshed by the languageDidChange
			// call just above.
			sessionList_[levelIdx_].scratchName = sessionName;
			// Assigned only when it differs, so reopening on the same session does not set the
			// property again.
			if (ctrl.activeSession != sessionList_[levelIdx_])
			{
				ctrl.activeSession = sessionList_[levelIdx_];
			}
			
		}
		else if ((levelIdx_ >= symptomCount) && (levelIdx_ < (symptomCount + customCount))){
			// The number of repetitions is recomputed from the chosen minutes: 5 minutes with a
			// 7-second cycle gives 300 / 7 ≈ 42.86, which is rounded up to 43.
			for(int i = 0; i < sessionList_[levelIdx_ - symptomCount].exercises.Count; i++)
			{	
				
				float reps = sessionList_[levelIdx_ - symptomCount].exercises[i].selectedDuration * 60.0f / sessionList_[levelIdx_ - symptomCount].exercises[i].duration();
				sessionList_[levelIdx_ - symptomCount].exercises[i].repetitions = (int)Mathf.Ceil(reps);
			}
			
			// Custom levels use levelIdx_ minus the symptom count as the index into the custom
			// list.
			if (ctrl.activeSession != sessionList_[levelIdx_ - symptomCount])
			{
				ctrl.activeSession = sessionList_[levelIdx_ - symptomCount];
			}
			
		}
	}
	
	/// <summary>
	/// Redraws one mini pie after waiting a frame. It must only run on custom levels, because it
	/// indexes with levelIdx_ minus the symptom count.
	/// </summary>
	private IEnumerator updateMiniPie(int idx)
	{	
		yield return 0;
		
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		
		if (idx < sessionList_[levelIdx_ - symptomCount].exercises.Count)
		{
				// A filled slot shows the real proportions of that exercise.
				updatePieWithExercise(miniPiesMaterial_[idx], sessionList_[levelIdx_ - symptomCount].exercises[idx]);
		}
		else
		{
			// An empty slot shows the first exercise of a template session built with inhale 2 and
			// exhale 3, so it still draws a pie shape.
			updatePieWithExercise(miniPiesMaterial_[idx], WorkoutSessionLibrary.sharedManager.sessionWithHash(iTween.Hash("stock", false, "name", string.Empty, "scratch_name", string.Empty, "inhale", 2, "exhale", 3)).exercises[0]);
		}
		
		// Filled slots take the active skin and empty slots the disabled skin.
		setSkinOnPie(idx < sessionList_[levelIdx_ - symptomCount].exercises.Count ? activeSkin_ : disabledPieSkin_, miniPiesMaterial_[idx]);
		// Alpha stays at 1 up to one slot past the last exercise, which is the slot the user can
		// add next. With 3 exercises, slot 3 is opaque in disabled colours and slots 4 and 5 fade
		// to 0.3.
		miniPies[idx].renderer.material.color = new Color(.5f,.5f,.5f, idx < (1 + (sessionList_[levelIdx_ - symptomCount].exercises.Count)) ? 1.0f : 0.3f);
		
		yield return 0;
	}
	
	/// <summary>
	/// Returns the ratio of the first step whose class matches the key ("inhale", "inhaleretain",
	/// "exhale", "exhaleretain"). It returns -1 when no step matches or the key is unknown, and the
	/// loop condition stops at the first match.
	/// </summary>
	private int stepRatioByType(WorkoutExercise ex, string type)
	{
		int val = -1;
		for (int i = 0; (i < ex.steps.Count) && (val == -1); i ++)
		{
			if ((type == "inhale") && (ex.steps[i] is InhaleActivity)){
				val = ex.steps[i].ratio;
			}
			else if ((type == "inhaleretain") && (ex.steps[i] is InhaleRetainActivity)){
				val = ex.steps[i].ratio;
			}
			else if ((type == "exhale") && (ex.steps[i] is ExhaleActivity)){
				val = ex.steps[i].ratio;
			}
			else if ((type == "exhaleretain") && (ex.steps[i] is ExhaleRetainActivity)){
				val = ex.steps[i].ratio;
			}
		}
		return val;
	}
	
	/// <summary>
	/// Linear search with exact string equality that returns the first matching index or -1. For
	/// example, "5" in customDurations_ gives 4.
	/// </summary>
	private int indexForStringInList(string str, List<string> lst)
	{
		int ret = -1;
		for (int i = 0; (ret == -1) && (i < lst.Count); ++i)
		{
			if (lst[i] == str)
			{
				ret = i;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Same matching rules as stepRatioByType, but returns the step's position in ex.steps, or -1
	/// when none matches.
	/// </summary>
	private int stepIndexByType(WorkoutExercise ex, string type)
	{
		int val = -1;
		for (int i = 0; (i < ex.steps.Count) && (val == -1); i ++)
		{
			if ((type == "inhale") && (ex.steps[i] is InhaleActivity))
			{
				val = i;
			}
			else if ((type == "inhaleretain") && (ex.steps[i] is InhaleRetainActivity))
			{
				val = i;
			}
			else if ((type == "exhale") && (ex.steps[i] is ExhaleActivity))
			{
				val = i;
			}
			else if ((type == "exhaleretain") && (ex.steps[i] is ExhaleRetainActivity))
			{
				val = i;
			}
		}
		return val;
	}
	
	/// <summary>
	/// Packs each step kind's share of exercise.duration() into _Percents in the order inhale,
	/// inhale-retain, exhale, exhale-retain. Absent kinds stay 0, and if a kind appears twice the
	/// later step wins. A null exercise leaves the material unchanged.
	/// </summary>
	private void updatePieWithExercise(Material pie, WorkoutExercise exercise)
	{
		if (exercise != null)
		{
			float inPct = 0;
			float inRPct = 0;
			float exPct = 0;
			float exRPct = 0;
	
			float total = exercise.duration();
	
			foreach (WorkoutStep step in exercise.steps)
			{
				if (step is InhaleActivity)
				{
					// Float division, so a zero total produces infinity or NaN rather than an
					// exception. A 2.5 s inhale with a total of 6.25 s gives 0.4.
					inPct = step.duration / total;
				}
				else if(step is InhaleRetainActivity)
				{
					inRPct = step.duration / total;
				}
				else if(step is ExhaleActivity)
				{
					exPct = step.duration / total;
				}
				else if(step is ExhaleRetainActivity)
				{
					exRPct = step.duration / total;
				}
			}
	
			Vector4 vec = new Vector4(inPct, inRPct, exPct, exRPct);
			pie.SetVector("_Percents", vec);
		}

	}
	
	/// <summary>
	/// Central redraw, run as a coroutine one frame after it is started. It clamps the cursors,
	/// toggles the views for the level range, fills the stock or custom labels, recomputes step
	/// durations and BPM, then redraws the pies selected by the updateDesc flags.
	/// </summary>
	private IEnumerator updateVisuals(UpdateVisualsDescriptor updateDesc)
	{
		yield return 0;
		
		int symptomSize = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		int customSize = WorkoutSessionLibrary.sharedManager.customSessions().Count;
		
		// The upper bound is symptomSize + customSize because that index is the create slot. With
		// 4 symptom and 2 custom sessions, 0 to 6 are kept and 7 resets to 0.
		levelIdx_ = (levelIdx_ < 0 || levelIdx_ > (symptomSize + customSize) ) ? 0 : levelIdx_;
		// sessionIdx_ is always recomputed from the level here, so values set by handlers last
		// only until the next redraw. Level 5 with 4 symptom sessions gives custom index 1.
		sessionIdx_ = levelIdx_ >= symptomSize ? levelIdx_ - symptomSize : levelIdx_;
		durationIdx_ = (durationIdx_ < 0 || durationIdx_ > (durations_.Count - 1) ) ? 0 : durationIdx_;
		 
		levelLabel.Text = levels_[levelIdx_];
		
		stockCourseViews.SetActiveRecursively(false);
			
		createNewSessionViews.SetActiveRecursively(levelIdx_ == (symptomSize + customSize));
		
		// Difficulty applies only to symptom sessions, so the selector shows only for symptom
		// levels.
		difficultySelector.SetActiveRecursively((levelIdx_ >= 0) && !(levelIdx_ > symptomSize - 1));
		
		easyButton.SetActiveRecursively((diff_ == 2) && (levelIdx_ >= 0) && !(levelIdx_ > symptomSize - 1));
		mediumButton.SetActiveRecursively((diff_ == 3) && (levelIdx_ >= 0) && !(levelIdx_ > symptomSize - 1));
		hardButton.SetActiveRecursively((diff_ == 4) && (levelIdx_ >= 0) && !(levelIdx_ > symptomSize - 1));
		
		
		
		// Unlike panelDidBecomeActive, this excludes the create slot, so custom views show only
		// for real custom sessions.
		customCourseViews.SetActiveRecursively(((levelIdx_ > (symptomSize - 1)) && (levelIdx_ < (symptomSize + customSize))));
		commonViews.SetActiveRecursively(((levelIdx_ > (symptomSize - 1)) && (levelIdx_ < (symptomSize + customSize))));
		
		if (auxInhaleText != null)
		{
			editCustomViews.SetActiveRecursively(editModeEnabled_);
		}
		else
		{
			editCustomViews.SetActiveRecursively(false);
		}
		
		if (auxInhaleText != null)
		{
			editCustomViews.SetActiveRecursively(editModeEnabled_);
		}
		else
		{
			editCustomViews.SetActiveRecursively(false);
		}	
		
		
		int ratio;
		int durIdx;
		int pauseIdx;
		
		// Stock labels show ratio × diff_: an inhale ratio of 2 at MEDIUM shows "6", and a missing
		// step shows "-".
		if (levelIdx_ <= (symptomSize - 1))
		{
			ratio = stepRatioByType(sessionList_[levelIdx_].exercises[exerciseIdx_], "inhale");
			
			stockInhaleCountLabel.Text = (ratio == -1) ? ("-") :  (ratio * diff_).ToString();
		
			ratio = stepRatioByType(sessionList_[levelIdx_].exercises[exerciseIdx_], "inhaleretain");
			
			stockInhaleRetainCountLabel.Text = (ratio == -1) ? ("-") :  (ratio * diff_).ToString();
		
			ratio = stepRatioByType(sessionList_[levelIdx_].exercises[exerciseIdx_], "exhale");
			
			stockExhaleCountLabel.Text = (ratio == -1) ? ("-") :  (ratio * diff_).ToString();
		
			ratio = stepRatioByType(sessionList_[levelIdx_].exercises[exerciseIdx_], "exhaleretain");
			
			stockExhaleRetainCountLabel.Text = (ratio == -1) ? ("-") :  (ratio * diff_).ToString();
			
			// On symptom levels the arrows track sessionIdx_ against the bounds of the symptom
			// list.
			enableUIButtonAtGameObject(pieLeftArrow, sessionIdx_ > 0);
			enableUIButtonAtGameObject(pieRightArrow, sessionIdx_ < sessionList_.Count - 1);
			
			// The free-version duration note shows in free mode and on lite mode's first level.
			if (freeVersionDurationLabel != null)
				freeVersionDurationLabel.gameObject.SetActiveRecursively((appController_.appFeatureMode == AppFeatureMode.free || (appController_.appFeatureMode == AppFeatureMode.lite && levelIdx_ == 0))?true:false);	
		}
		else if (levelIdx_ <= (symptomSize + customSize - 1))//try non-stock
		{
			int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
			
			ratio = stepRatioByType(sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_], "inhale");
		
			customInhaleCountLabel.Text = (ratio == -1) ? ("-") :  (ratio).ToString();
		
			ratio = stepRatioByType(sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_], "inhaleretain");
		
			customInhaleRetainCountLabel.Text = (ratio == -1) ? ("-") :  (ratio).ToString();
		
			ratio = stepRatioByType(sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_], "exhale");
		
			customExhaleCountLabel.Text = (ratio == -1) ? ("-") :  (ratio).ToString();
		
			ratio = stepRatioByType(sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_], "exhaleretain");
		
			customExhaleRetainCountLabel.Text = (ratio == -1) ? ("-") :  (ratio).ToString();
		
		
			// The current exercise's minutes are looked up in customDurations_, so
			// selectedDuration must be a whole number from 1 to 30 for the index to be valid.
			durIdx = indexForStringInList(sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_].selectedDuration.ToString(), customDurations_);
		
			customDurationLabel.Text = customDurations_[durIdx] + " " + activeLanguage_.minutes;
			
			if (activeLanguage_.languageName == "english")
			{
				// Appends "s" only for the language named "english" and only when the count is
				// above 1, giving for example "5 " + minutes + "s".
				customDurationLabel.Text += (int.Parse(customDurations_[durIdx]) > 1 ? "s" : string.Empty);
			}
			

			pauseIdx = indexForStringInList(sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_].pauseDuration.ToString(), customPauseDurations_);
		
			// The pause is shown in seconds, for example "15 sec".
			customPauseLabel.Text = customPauseDurations_[pauseIdx] + " sec";
			
			

			enableUIButtonAtGameObject(pieLeftArrow, exerciseIdx_ > 0);
			// Custom sessions hold up to six pies, so the right arrow is enabled only while the
			// cursor is below 5.
			enableUIButtonAtGameObject(pieRightArrow, exerciseIdx_ < 5);
				
			// In edit mode the rings keep their previous state rather than following the cursor.
			if (! editModeEnabled_)
			{
				for (int i = 0; i < miniPieFocusRings.Length; i++)
				{
					miniPieFocusRings[i].SetActiveRecursively(exerciseIdx_ == i);
				}
			}
		}
		
		if (freeVersionLevelLabel != null)
			freeVersionLevelLabel.gameObject.SetActiveRecursively((appController_.appFeatureMode == AppFeatureMode.free)?true:false);	
			
		// Free mode has one level, so the level selector is hidden.
		levelSelector.SetActiveRecursively((appController_.appFeatureMode == AppFeatureMode.free) ? false : true);
				
		// Runs for every real session level. On the create slot it runs only when the symptom and
		// custom counts add up to exactly 2.
		if ((levelIdx_ < (symptomSize + customSize)) || ((symptomSize + customSize) - 1 == 1))
		{
			int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
			
			// Runs before the pies are drawn so that step durations reflect the current ratios at
			// 1.25 s per count.
			propogateExerciseChange();
		
			// The primary pie redraws only for session, exercise or pie changes, and only on
			// custom levels.
			if (((updateDesc & UpdateVisualsDescriptor.session) == UpdateVisualsDescriptor.session) || ((updateDesc & UpdateVisualsDescriptor.exercise) == UpdateVisualsDescriptor.exercise) || ((updateDesc & UpdateVisualsDescriptor.pie) == UpdateVisualsDescriptor.pie))
			{
				if ((levelIdx_ - symptomCount) >= 0)
				{	
					updatePieWithExercise(primaryPieMaterial_, sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_]);
				}
			}
			
			// In edit mode only the edit pie is drawn; otherwise each mini pie is redrawn in its
			// own coroutine.
			if (editModeEnabled_)
			{
				updatePieWithExercise(customEditPieMaterial_, sessionList_[levelIdx_ - symptomCount].exercises[exerciseIdx_]);
			}
			else if (levelIdx_ > (symptomSize - 1))
			{			
				for (int i = 0; i < miniPies.Length; i ++)
				{
					// Session and exercise changes refresh all six slots, while a pie change
					// refreshes only the slot under the cursor.
					if (((updateDesc & UpdateVisualsDescriptor.session) == UpdateVisualsDescriptor.session) ||
						((updateDesc & UpdateVisualsDescriptor.exercise) == UpdateVisualsDescriptor.exercise) ||
						(((updateDesc & UpdateVisualsDescriptor.pie) == UpdateVisualsDescriptor.pie) && (exerciseIdx_ == i)))
					{
						StartCoroutine(updateMiniPie(i));
					}
				}
			}
		}
		// The symptom description is shown only for symptom levels and cleared otherwise.
		symptomDescriptionLabel.GetComponent<SpriteText>().Text = !(levelIdx_ > symptomSize - 1) ? WorkoutSessionLibrary.sharedManager.symptomSessions()[levelIdx_].description : string.Empty;
		symptomDescriptionLabel.SetActiveRecursively(levelIdx_ >= 0 && !(levelIdx_ > symptomSize - 1));
		
		editCustomViews.SetActiveRecursively(editModeEnabled_);
		
		yield return 0;
	}
	
	/// <summary>
	/// Chooses which library list the level cursor currently points into: the custom list for any
	/// level at or past the symptom count (including the create slot), otherwise the symptom list.
	/// </summary>
	private List<WorkoutSession> sessionListFromLevel(int level)
	{
		List<WorkoutSession> lst = null;
		if (level >= WorkoutSessionLibrary.sharedManager.symptomSessions().Count)
		{
			lst = WorkoutSessionLibrary.sharedManager.customSessions();
		}
		else
		{
			lst = WorkoutSessionLibrary.sharedManager.symptomSessions();
		}
		return lst;
	}
	
	/// <summary>
	/// Re-fetches sessionList_, maps the level to its index in that list, and resets every step's
	/// duration to ratio × 1.25 s. Ratios 4, 7 and 8 become 5, 8.75 and 10 seconds. It then updates
	/// the BPM labels and the session's scratchName.
	/// </summary>
	public void propogateExerciseChange()
	{
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		sessionList_ = sessionListFromLevel(levelIdx_);
	
		//force all cadences to 1.25
	
		int altSessionIdx = levelIdx_;
		if (levelIdx_ >= symptomCount)
		{
			altSessionIdx = levelIdx_ - symptomCount;
		}
		
		for (int j = 0; j < sessionList_[altSessionIdx].exercises.Count; j ++)
		{
			for (int i = 0; i < sessionList_[altSessionIdx].exercises[j].steps.Count; i ++)
			{
				sessionList_[altSessionIdx].exercises[j].steps[i].duration = sessionList_[altSessionIdx].exercises[j].steps[i].ratio * 1.25f;
				// counts ends up holding the ratio of the last step of the last exercise visited.
				sessionList_[altSessionIdx].counts =  sessionList_[altSessionIdx].exercises[j].steps[i].ratio;
			}
		}
	
		// Guards against an empty exercise list before exerciseIdx_ is used as an index.
		if ((sessionIdx_ < sessionList_.Count) && (sessionList_[altSessionIdx].exercises.Count > 0))
		{

			for (int i = 0; i < sessionList_[altSessionIdx].exercises[exerciseIdx_].steps.Count; i ++)
			{
				if (levelIdx_ >= symptomCount - 1)
				{
					sessionList_[altSessionIdx].exercises[exerciseIdx_].steps[i].duration = sessionList_[altSessionIdx].exercises[exerciseIdx_].steps[i].ratio * 1.25f;
					sessionList_[altSessionIdx].counts =  sessionList_[altSessionIdx].exercises[exerciseIdx_].steps[i].ratio;
				}
			}
		
			// Each step adds half a second on top of the exercise duration. If duration() is 6.25
			// s over two steps, then 60 / (6.25 + 1.0) ≈ 8.28 breaths per minute.
			float bpm = 60.0f / (sessionList_[altSessionIdx].exercises[exerciseIdx_].duration() + 0.5f * sessionList_[altSessionIdx].exercises[exerciseIdx_].steps.Count);

			bpmLabel.Text = bpm.ToString("F") + " " + activeLanguage_.breathsPerMin;
		
			if (auxInhaleText != null)
			{	
				// customBpmLabel is written only when auxInhaleText is set, the same switch that
				// controls the edit views.
				customBpmLabel.Text = bpm.ToString("F") + " " + activeLanguage_.breathsPerMin;
			}
		
			// The session's scratchName follows the displayed level label.
			sessionList_[altSessionIdx].scratchName = levelLabel.Text;
		}
	}
	
	/// <summary>
	/// Pointer callback for the BPM slider: text is captured on press and compared on release,
	/// whether the finger lifts on the control or off it, so the label throbs only if it changed
	/// during the drag.
	/// </summary>
	private void bpmSliderDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			bpmBeforeChange_ = bpmLabel.Text;
		}
		else if((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) ||
				(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF))
		{
			
			if (bpmLabel.Text != bpmBeforeChange_)
			{
				StartCoroutine(throbBreathsPerMin());
			}
		}
	}
	
	/// <summary>
	/// Inserts a retain step right after the first inhale or exhale step, with duration ratio ×
	/// 1.25. Unknown types, or an exercise missing the anchor step, insert nothing, yet the method
	/// still returns true.
	/// </summary>
	private bool addStep(string type, int ratio)
	{
		int idx;
		if (type == "inhaleretain")
		{
			if ((idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale")) != -1)
			{
				sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Insert(idx + 1, new InhaleRetainActivity("inhaleretain", ratio * 1.25f, ratio));
			}
		}
		else if (type == "exhaleretain")
		{
			if ((idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale")) != -1)
			{
				sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Insert(idx + 1, new ExhaleRetainActivity("exhaleretain", ratio * 1.25f, ratio));
			}
		}
		
		// Unlike the other broadcasts in this class, it also sends workoutDidChange with the
		// active workout to the notification target.
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
			appController_.notificationTarget.gameObject.BroadcastMessage("workoutDidChange", appController_.activeWorkout, SendMessageOptions.DontRequireReceiver);
		}
		
		return true;
	}
	
	/// <summary>
	/// Removes the first step of the given type and returns whether one was found. The idx == -1
	/// loop condition ends the loop right after the removal.
	/// </summary>
	private bool removeStep(string type)
	{
		int idx = -1;
		for (int i = 0; (idx == -1 && i < sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Count); ++i)
		{
			if ((type == "inhale") && (sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] is InhaleActivity))
			{
				idx = i;
			}
			else if ((type == "inhaleretain") && (sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] is InhaleRetainActivity))
			{
				idx = i;
			}
			else if ((type == "exhale") && (sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] is ExhaleActivity))
			{
				idx = i;
			}
			else if ((type == "exhaleretain") && (sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] is ExhaleRetainActivity))
			{
				idx = i;
			}
			
			if (idx != -1)
			{
				sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.RemoveAt(idx);
			}
		}
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
		
		return (idx != -1);
	}
	
	/// <summary>
	/// Steps the level back, wrapping from 0 to the create slot: with 4 symptom and 2 custom
	/// sessions, 0 becomes 6. It saves the level and pattern through the application controller and
	/// returns to the first exercise.
	/// </summary>
	private void didSelectLevelLeft()
	{
		int symptomSize = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		int customSize = WorkoutSessionLibrary.sharedManager.customSessions().Count;
		levelIdx_ = levelIdx_ - 1 < 0 ? symptomSize + customSize : levelIdx_ - 1;
		
		sessionList_ = sessionListFromLevel(levelIdx_);
		
		sessionIdx_ = levelIdx_ >= symptomSize ? levelIdx_ - symptomSize : levelIdx_;
		exerciseIdx_ = 0;
		
		symptomDescriptionLabel.GetComponent<SpriteText>().Text = !(levelIdx_ > symptomSize - 1) ? WorkoutSessionLibrary.sharedManager.symptomSessions()[levelIdx_].description : string.Empty;
	
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutLevelDidChange(levelIdx_);
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutPattern_CourseDidChange(sessionIdx_);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.session));
	}
	
	/// <summary>
	/// Steps the level forward, wrapping from the create slot back to 0; with 4 symptom and 2
	/// custom sessions, 6 becomes 0.
	/// </summary>
	private void didSelectLevelRight()
	{		
		int symptomSize = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		int customSize = WorkoutSessionLibrary.sharedManager.customSessions().Count;
		
		levelIdx_ = levelIdx_ + 1 > symptomSize + customSize ? 0 : levelIdx_ + 1;
		
		sessionIdx_ = levelIdx_ >= symptomSize ? levelIdx_ - symptomSize : levelIdx_;
		
		sessionList_ = sessionListFromLevel(levelIdx_);
		
		exerciseIdx_ = 0;
		
		symptomDescriptionLabel.GetComponent<SpriteText>().Text = !(levelIdx_ > symptomSize - 1) ? WorkoutSessionLibrary.sharedManager.symptomSessions()[levelIdx_].description : string.Empty;
	
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutLevelDidChange(levelIdx_);
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutPattern_CourseDidChange(sessionIdx_);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.session));
	}
	
	/// <summary>
	/// Disabling the component stops input, and halving the alpha dims the button.
	/// </summary>
	private void enableUIButtonAtGameObject(UIButton button, bool enable)
	{
		button.enabled = enable;
		button.renderer.material.color = new Color (0.5f, 0.5f, 0.5f, enable ? 1.0f : 0.5f);
	}

	/// <summary>
	/// Appends the first exercise of a template session with inhale 2 and exhale 3 to the session
	/// at sessionIdx_, so sessionIdx_ must hold a custom-list index when this runs.
	/// </summary>
	private void addNewCustomPie()
	{
		sessionList_[sessionIdx_].exercises.Add(WorkoutSessionLibrary.sharedManager.sessionWithHash(iTween.Hash("stock", false, "name", string.Empty, "scratch_name", string.Empty, "inhale", 2, "exhale", 3)).exercises[0]);
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
			
		}
	}
	
	/// <summary>
	/// On symptom levels it lowers sessionIdx_, stopping at 0; on custom levels it lowers the
	/// exercise cursor, also stopping at 0. The resulting sessionIdx_ is saved as the course
	/// pattern.
	/// </summary>
	private void didSelectPieLeft()
	{
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		if (levelIdx_ < symptomCount)
		{
			sessionIdx_ = sessionIdx_-1 < 0 ? 0 : sessionIdx_-1;
		}
		else
		{
			exerciseIdx_ = exerciseIdx_-1 < 0 ? 0 : exerciseIdx_-1;
		
		
			// A new exercise is appended only when the cursor already pointed past the last
			// exercise.
			if (exerciseIdx_ > sessionList_[sessionIdx_].exercises.Count - 1)
			{
				addNewCustomPie();
			}
		}
		
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutPattern_CourseDidChange(sessionIdx_);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.exercise));
	}
	
	
	private void didSelectPieRight()
	{
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		if (levelIdx_ < symptomCount)
		{
			// Stops at the last session of the list.
			sessionIdx_ = sessionIdx_+1 > (sessionList_.Count-1) ? sessionList_.Count-1 : sessionIdx_+1;
		}
		else
		{
			// Advances the exercise cursor up to 5; from 5 it goes to the last exercise's index
			// instead.
			exerciseIdx_ = exerciseIdx_+1 > 5 ? sessionList_[sessionIdx_].exercises.Count-1 : exerciseIdx_+1;
		
			// Stepping one past the last exercise appends a template exercise, so stepping right
			// grows a custom session up to six pies.
			if (exerciseIdx_ > sessionList_[sessionIdx_].exercises.Count - 1)
			{
				addNewCustomPie();
			}
		}
		
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutPattern_CourseDidChange(sessionIdx_);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.exercise));
	}
	
	private void didSelectDurationLeft()
	{
		// Wraps from the first choice to the last; in free and lite modes the single entry keeps
		// the cursor at 0.
		durationIdx_ = durationIdx_ - 1 < 0 ? durations_.Count-1 : durationIdx_ - 1;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutDuration_CourseDidChange(durationIdx_);
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.duration));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void didSelectDurationRight()
	{
		// Wraps from the last choice back to the first, then saves the choice through the
		// application controller.
		durationIdx_ = durationIdx_+1 > (durations_.Count-1) ? 0 : durationIdx_+1;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutDuration_CourseDidChange(durationIdx_);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.duration));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Removes the current exercise and pulls the cursor back if it now points past the end. If the
	/// session has no exercises left, its session and level name are removed and the level moves
	/// back one: with 4 symptom sessions and one custom at level 4, the level becomes 3, the last
	/// symptom session.
	/// </summary>
	private void didSelectClearCustomPie()
	{
		sessionList_[sessionIdx_].exercises.RemoveAt(exerciseIdx_);
		if (exerciseIdx_ > sessionList_[sessionIdx_].exercises.Count - 1)
		{
			exerciseIdx_ = sessionList_[sessionIdx_].exercises.Count - 1;
		}
		
		int symptomCount = WorkoutSessionLibrary.sharedManager.symptomSessions().Count;
		sessionList_ = sessionListFromLevel(levelIdx_);
		
		// On a custom level levelIdx_ minus symptomCount equals sessionIdx_, so this checks the
		// session just edited.
		if (sessionList_[levelIdx_ - symptomCount].exercises.Count == 0)
		{
			//if there are no more pies, remove the whole session
			
			sessionList_.RemoveAt(levelIdx_ - symptomCount);
		
			sessionIdx_ = exerciseIdx_ = 0;
		
			levels_.RemoveAt(levelIdx_);
			
			levelIdx_--;
			
			sessionList_ = sessionListFromLevel(levelIdx_);
		}
		
		// Edit mode ends after a clear, so the next redraw shows the mini pies again.
		editModeEnabled_ = false;
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.session));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Finds the current minutes in customDurations_ and steps back, wrapping 1 to 30. Repetitions
	/// are the new minutes × 60 divided by exercise.duration(), rounded up: 10 minutes with a 7.5 s
	/// cycle gives 80.
	/// </summary>
	private void didSelectCustomDurationLeft()
	{
		customDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration.ToString(), customDurations_);
		
		// A value not found in the list gives -1, which wraps to the last entry, "30".
		customDurationIdx_ = customDurationIdx_ - 1 < 0 ? customDurations_.Count-1 : customDurationIdx_ - 1;
		
		float repetitions = float.Parse(customDurations_[customDurationIdx_]) * 60.0f / sessionList_[sessionIdx_].exercises[exerciseIdx_].duration();
		
		Debug.Log(repetitions);
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].repetitions = (int)Mathf.Ceil(repetitions);
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration = float.Parse(customDurations_[customDurationIdx_]);
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.duration));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Same as the left handler but steps forward, wrapping 30 to 1; an unmatched value gives -1 +
	/// 1 = 0, which is "1".
	/// </summary>
	private void didSelectCustomDurationRight()
	{
		customDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration.ToString(), customDurations_);
		
		customDurationIdx_ = customDurationIdx_+1 > (customDurations_.Count-1) ? 0 : customDurationIdx_+1;
		
		float repetitions = float.Parse(customDurations_[customDurationIdx_]) * 60.0f / sessionList_[sessionIdx_].exercises[exerciseIdx_].duration();

		sessionList_[sessionIdx_].exercises[exerciseIdx_].repetitions = (int)Mathf.Ceil(repetitions); 
		
		// selectedDuration and repetitions both come from the same list entry, so they stay
		// consistent.
		sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration = float.Parse(customDurations_[customDurationIdx_]);
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.duration));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}	
	
	/// <summary>
	/// Steps the pause back in 5-second steps, wrapping 0 to 120 seconds; repetitions are not
	/// recomputed.
	/// </summary>
	private void didSelectCustomPauseLeft()
	{
		customPauseDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration.ToString(), customPauseDurations_);
		
		customPauseDurationIdx_ = customPauseDurationIdx_ - 1 < 0 ? customPauseDurations_.Count-1 : customPauseDurationIdx_ - 1;
		
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration = float.Parse(customPauseDurations_[customPauseDurationIdx_]);
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.duration));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Steps the pause forward in 5-second steps, wrapping 120 back to 0 seconds.
	/// </summary>
	private void didSelectCustomPauseRight()
	{
		customPauseDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration.ToString(), customPauseDurations_);
		
		customPauseDurationIdx_ = customPauseDurationIdx_+1 > (customPauseDurations_.Count-1) ? 0 : customPauseDurationIdx_+1;
		
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration = float.Parse(customPauseDurations_[customPauseDurationIdx_]);
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.duration));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Requires the exercise to have an inhale step. The ratio's list index is raised by one and
	/// capped at 60: ratio 4 sits at index 3, which moves to 4 and gives "5".
	/// </summary>
	private void didSelectCustomInhalePlus()
	{
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale");
		
		int count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), inhaleCounts_);
		
		// A ratio outside 1 to 60 gives index -1, which becomes 0, so the ratio resets to 1.
		count = count+1 > (inhaleCounts_.Count-1) ? (inhaleCounts_.Count-1) : count+1;
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = int.Parse(inhaleCounts_[count]);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Lowers the inhale ratio by one with a floor of 1; a ratio of 1 stays 1.
	/// </summary>
	private void didSelectCustomInhaleMinus()
	{
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale");
		
		int count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), inhaleCounts_);
		
		count = count-1 < 0 ? 0 : count-1;
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = int.Parse(inhaleCounts_[count]);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Without a retain step, one is inserted after the inhale step with ratio 0 and the count
	/// starts at 0, so the first press gives ratio 1. An existing ratio of 5 sits at index 5 and
	/// becomes 6, capped at 60.
	/// </summary>
	private void didSelectCustomInhaleRetainPlus()
	{
		int count = 0;
		
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		
		if (idx == -1)
		{
			addStep("inhaleretain", 0);
			idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		}
		else
		{
			count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), inhaleRetainCounts_);
		}
		
		count = count+1 > (inhaleRetainCounts_.Count-1) ? inhaleRetainCounts_.Count-1 : count+1;
		
		// count is 0 here only when the existing ratio was not found (index -1), such as a retain
		// ratio of 0, in which case the retain step is removed.
		if(count == 0)
		{
			removeStep("inhaleretain");
		}
		else
		{
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = (count == 0) ? 0 :  (int.Parse(inhaleRetainCounts_[count]));
		}
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Lowers the inhale-retain ratio by one; reaching index 0 ("-") removes the step, so a ratio
	/// of 1 removes it. With no retain step, one is added with ratio 0 and then removed again at
	/// once.
	/// </summary>
	private void didSelectCustomInhaleRetainMinus()
	{
		int count = 0;
		
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");

		if (idx == -1)
		{
			addStep("inhaleretain", 0);
			idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		}
		else
		{
			count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), inhaleRetainCounts_);
		}
		
		
		count = count-1 < 0 ? 0 : count-1;
		
		if(count == 0)
		{
			removeStep("inhaleretain");
		}
		else
		{
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = (count == 0) ? 0 :  (int.Parse(inhaleRetainCounts_[count]));
		}
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Same as the inhale plus handler but for the exhale step; the cap uses inhaleCounts_, which
	/// also holds 60 entries.
	/// </summary>
	private void didSelectCustomExhalePlus()
	{
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale");
		
		int count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), exhaleCounts_);
		
		count = count+1 > (inhaleCounts_.Count-1) ? (inhaleCounts_.Count-1) : count+1;
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio =  int.Parse(exhaleCounts_[count]);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Lowers the exhale ratio by one with a floor of 1; the exercise must have an exhale step.
	/// </summary>
	private void didSelectCustomExhaleMinus()
	{
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale");
		
		int count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), exhaleCounts_);
		
		count = count-1 < 0 ? 0 : count-1;
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = int.Parse(exhaleCounts_[count]);
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Mirrors the inhale-retain plus handler for the exhale-retain step, which addStep inserts
	/// right after the exhale step.
	/// </summary>
	private void didSelectCustomExhaleRetainPlus()
	{
		int count = 0;
		
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		
		if (idx == -1)
		{
			addStep("exhaleretain", 0);
			idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		}
		else
		{
			count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), exhaleRetainCounts_);
		}
		
		count = count+1 > (exhaleRetainCounts_.Count-1) ? exhaleRetainCounts_.Count-1 : count+1;
		
		if(count == 0)
		{
			removeStep("exhaleretain");
		}
		else
		{
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = (count == 0) ? 0 :  (int.Parse(exhaleRetainCounts_[count]));
		}
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Mirrors the inhale-retain minus handler: a ratio of 1 drops to "-" and the exhale-retain
	/// step is removed.
	/// </summary>
	private void didSelectCustomExhaleRetainMinus()
	{
		int count = 0;
		
		int idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		
		if (idx == -1)
		{
			addStep("exhaleretain", 0);
			idx = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		}
		else
		{
			count = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio.ToString(), exhaleRetainCounts_);
		}
		
		count = count-1 < 0 ? 0 : count-1;
		
		if(count == 0)
		{
			removeStep("exhaleretain");
		}
		else
		{
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[idx].ratio = (count == 0) ? 0 :  (int.Parse(exhaleRetainCounts_[count]));
		}
		
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Creates a session from the text typed in the create views' field, found by child path, and
	/// inserts its name at the current level. The create slot therefore moves one to the right and
	/// the new name takes the current index.
	/// </summary>
	private void didSelectCreateSession()
	{	
		
		string name = createNewSessionViews.transform.FindChild("whiteOutline").FindChild("textField").GetComponent<UITextField>().Text;

		WorkoutSession newSession = WorkoutSessionLibrary.sharedManager.createNewSession(name);

		levels_.Insert(levelIdx_, newSession.name);

		sessionList_ = sessionListFromLevel(levelIdx_);

		// updateVisuals recomputes sessionIdx_ from levelIdx_ on the next frame.
		sessionIdx_ = levelIdx_;
		exerciseIdx_ = 0;
		
		customSessionNameTextField.Text = string.Empty;
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.session));
	}
	
	/// <summary>
	/// Turns on edit mode and redraws everything, so the edit views and the edit pie take over from
	/// the mini pies.
	/// </summary>
	private void didSelectEditCustomPie()
	{
		editModeEnabled_ = true;

		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.all));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Leaves edit mode and redraws everything, bringing back the mini pies and focus rings.
	/// </summary>
	private void didSelectDoneEditing()
	{
		editModeEnabled_ = false;
			
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.all));
		
		if (appController_.activeWorkout.session == sessionList_[sessionIdx_])
		{
			appController_.gameObject.BroadcastMessage("customExericseChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void didSelectEditSession()
	{
	}
	
	/// <summary>
	/// Completion callback named in throbBreathsPerMin; it scales the BPM label back to normal size
	/// over 0.2 s.
	/// </summary>
	private void throbDidComplete()
	{
		iTween.ScaleTo(bpmLabel.gameObject, iTween.Hash("time", .2f, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "scale", new Vector3(1f, 1f, 1f)));
	}
	
	/// <summary>
	/// Grows the BPM label to 1.2× over 0.2 s, then throbDidComplete shrinks it back. It is a
	/// coroutine only so that StartCoroutine can start it.
	/// </summary>
	private IEnumerator throbBreathsPerMin()
	{
		iTween.ScaleTo(
		
		bpmLabel.gameObject, 
		
		iTween.Hash("time", .2f, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "scale", new Vector3(1.2f, 1.2f, 1.2f), "oncompletetarget", this.gameObject, "oncomplete", "throbDidComplete"));
		
		yield return 0;
	}
	
	private void didSelectLeftDifficulty(){
		// Cycles downward 4 → 3 → 2 and wraps from 2 to 4.
		diff_ = diff_-1 < 2 ? 4 : diff_-1;
			
		switch (diff_)
		{
		case 2: //EASY
			difficultyLabel.Text = activeLanguage_.beginner;
			easyButton.SetActiveRecursively(true);
			mediumButton.SetActiveRecursively(false);
			hardButton.SetActiveRecursively(false);
			didSelectEasy();
			break;
		case 3: //MEDIUM
			difficultyLabel.Text = activeLanguage_.intermediate;
			easyButton.SetActiveRecursively(false);
			mediumButton.SetActiveRecursively(true);
			hardButton.SetActiveRecursively(false);
			didSelectMedium();
			break;
		case 4: //HARD
			difficultyLabel.Text = activeLanguage_.advanced;
			easyButton.SetActiveRecursively(false);
			mediumButton.SetActiveRecursively(false);
			hardButton.SetActiveRecursively(true);
			didSelectHard();
			break;
		}
	}
	
	private void didSelectRightDifficulty(){
		// Cycles upward 2 → 3 → 4 and wraps from 4 to 2.
		diff_ = diff_+1 > 4 ? 2 : diff_+1;
		
		switch (diff_)
		{
		case 2: //EASY
			difficultyLabel.Text = activeLanguage_.beginner;
			easyButton.SetActiveRecursively(true);
			mediumButton.SetActiveRecursively(false);
			hardButton.SetActiveRecursively(false);
			didSelectEasy();
			break;
		case 3: //MEDIUM
			difficultyLabel.Text = activeLanguage_.intermediate;
			easyButton.SetActiveRecursively(false);
			mediumButton.SetActiveRecursively(true);
			hardButton.SetActiveRecursively(false);
			didSelectMedium();
			break;
		case 4: //HARD
			difficultyLabel.Text = activeLanguage_.advanced;
			easyButton.SetActiveRecursively(false);
			mediumButton.SetActiveRecursively(false);
			hardButton.SetActiveRecursively(true);
			didSelectHard();
			break;
		}
	}
	
	/// <summary>
	/// Saves timing 0 (diff_ minus 2), updates the library's sessions for "beginner" and schedules
	/// a difficulty redraw, where stock counts are multiplied by 2.
	/// </summary>
	private void didSelectEasy(){
		diff_ = 2;
		
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutTiming_CourseDidChange(diff_-2); //USED to correspond to workoutTiming_course as num in {0, 1, 2}
		WorkoutSessionLibrary.sharedManager.updateSessionFromNameAndDifficulty( "beginner");
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.difficulty));
	}
	
	/// <summary>
	/// Saves timing 1 and applies "intermediate"; stock counts display at × 3.
	/// </summary>
	private void didSelectMedium(){
		diff_ = 3;
		
		WorkoutSessionLibrary.sharedManager.updateSessionFromNameAndDifficulty( "intermediate");
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutTiming_CourseDidChange(diff_-2);//USED to correspond to workoutTiming_course as num in {0, 1, 2}
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.difficulty));
	}
	
	/// <summary>
	/// Saves timing 2 and applies "advanced"; stock counts display at × 4.
	/// </summary>
	private void didSelectHard(){
		diff_ = 4;
		
		WorkoutSessionLibrary.sharedManager.updateSessionFromNameAndDifficulty( "advanced");
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).workoutTiming_CourseDidChange(diff_-2); //USED to correspond to workoutTiming_course as num in {0, 1, 2}
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.difficulty));
	}
	
	private void easyHardSliderDidChange(){
	}
	
	/// <summary>
	/// The first slot can always be selected.
	/// </summary>
	private void didSelectMiniPie1()
	{
		exerciseIdx_ = 0;
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// A slot can be selected only up to one past the last exercise; choosing that next slot
	/// appends a template exercise first. With 1 exercise, pie 2 adds one and selects index 1,
	/// while with 0 exercises the press is ignored.
	/// </summary>
	private void didSelectMiniPie2()
	{
		int ct = sessionList_[sessionIdx_].exercises.Count;
		
		if ((ct+1) <= 1)
		{
			return;
		}
		
		if (ct < 2)
		{
			addNewCustomPie();
		}
		
		exerciseIdx_ = 1;
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// With 2 exercises, pie 3 appends a third and selects it; with fewer than 2 the press is
	/// ignored.
	/// </summary>
	private void didSelectMiniPie3()
	{
		int ct = sessionList_[sessionIdx_].exercises.Count;
		
		if ((ct+1) <= 2)
		{
			return;
		}
		
		if (ct < 3)
		{
			addNewCustomPie();
		}
		
		exerciseIdx_ = 2;
		
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Needs at least 3 exercises; with exactly 3, a fourth is appended first.
	/// </summary>
	private void didSelectMiniPie4()
	{
		int ct = sessionList_[sessionIdx_].exercises.Count;
		
		if((ct+1) <= 3)
		{
			return;
		}
		
		if (ct < 4)
		{
			addNewCustomPie();
		}
		
		exerciseIdx_ = 3;
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Needs at least 4 exercises; with exactly 4, a fifth is appended first.
	/// </summary>
	private void didSelectMiniPie5()
	{
		int ct = sessionList_[sessionIdx_].exercises.Count;
		
		if((ct+1) <= 4)
		{
			return;
		}
		
		if (ct < 5)
		{
			addNewCustomPie();
		}
		
		exerciseIdx_ = 4;
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
	}

	/// <summary>
	/// Needs at least 5 exercises; with exactly 5, the sixth and last slot is appended first.
	/// </summary>
	private void didSelectMiniPie6()
	{
		int ct = sessionList_[sessionIdx_].exercises.Count;
		
		if ((ct+1) <= 5)
		{
			return;
		}
		
		if (ct < 6)
		{
			addNewCustomPie();
		}
		
		exerciseIdx_ = 5;
		StartCoroutine(updateVisuals (UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Opens an external web page through Application.OpenURL, outside this screen.
	/// </summary>
	private void didSelectLiteAd()
	{
		Application.OpenURL("http://www.vendor.example/breathing-software");
	}
}
