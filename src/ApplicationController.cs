/*
 * Coordinates the app's runtime state: skin, language, sound pack, the active workout and the pre-
 * and post-workout surveys. Each change is relayed to notificationTarget and its children through
 * BroadcastMessage. Startup runs in two halves: Start launches startApplication, which creates the
 * WorkoutProcessor and asks the server for preferences. finishStartingApplication later applies
 * the stored user options, builds a workout from the last performed session and broadcasts
 * appIsReady. UI handlers store settings in UserOptionsManager.sharedManager before broadcasting,
 * and the shared askedFirst and askedSecond flags decide whether a survey panel is shown or a
 * workout begins.
 */
using UnityEngine;
using System.Text;

public class ApplicationController : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and returned through the version property.
    /// </summary>
    public static string version_ = "1.9";
    /// <summary>
    /// Fixed at full here; Bootstrap reads it through staticAppFeatureMode to detect lite mode.
    /// </summary>
    private static AppFeatureMode appFeatureMode_ = AppFeatureMode.full;
    public GameObject notificationTarget;
    public AppSkin[] skins;
    /// <summary>
    /// Stays null until first read or set; the activeSkin getter then falls back to
    /// skins[defaultSkinIndex].
    /// </summary>
    private AppSkin activeSkin_;
    public int defaultSkinIndex;
    public LanguagePack[] languages;
    private LanguagePack activeLanguage_;
    public int defaultLanguageIndex;
    public SoundPack[] soundPacks;
    private SoundPack activeSoundPack_;
    public GameObject warningPopupMessage;
    public GameObject loginPanel;
    public TextAsset strings;
    public GameObject anatomicalIndicator;
    public GameObject lungIndicator;
    public GameObject dialIndicator;
    public GameObject shadow;
    public GameObject surveyPanel;
    public ClientServerAPI clientServerAPI;
    public ServerEventController eventManager;
    private WorkoutProcessor workoutProcessor_;
    private Workout activeWorkout_;
    private string webUser_userName_;
    private string webUser_userCode_;
    /// <summary>
    /// Persistent install id from getAppUniqueId, unlike instance_app_id, which is new on every
    /// startApplication run.
    /// </summary>
    private string guid_;
    /// <summary>
    /// Holds either dialIndicator or anatomicalIndicator; each swap handler acts only while it
    /// holds the matching one.
    /// </summary>
    private GameObject opacityFocus;
    
    /// <summary>
    /// Passed with question to the survey panel by bringUpSurvey; a negative value given to
    /// loadSurveyAnswers turns both surveys off.
    /// </summary>
    private int answerNumber;
    private string question;
    
    /// <summary>
    /// Cleared by workoutDidStop so that the next workoutDidEnd skips the post-workout survey;
    /// workoutDidEnd then sets it again.
    /// </summary>
    private bool surveyEnabled;
    
    private int preWorkoutSurveyResult_;
    private int postWorkoutSurveyResult_;
    
    /// <summary>
    /// askedFirst is set when the pre-workout survey is offered, and askedSecond when the
    /// post-workout survey finishes; startApplication resets both to false.
    /// </summary>
    private bool askedFirst;
    private bool askedSecond;

    public int preWorkoutSurveyResult
    {
        get
        {
            return preWorkoutSurveyResult_;
        }
    }
    
    public int postWorkoutSurveyResult
    {
        get
        {
            return postWorkoutSurveyResult_;
        }
    }
	
	public delegate void panelLanguageUpdater(LanguagePack newLang);
	/// <summary>
	/// Raised by languageDidChange with the new pack; it is null while no panel has subscribed,
	/// hence the null check there.
	/// </summary>
	public static event panelLanguageUpdater updateLanguageForPanels;
	
	public string instance_app_id;
	
    
    void Awake()
    {
        // Sets a language before any Start runs, so code that reads activeLanguage_ before
        // startApplication finds a pack; startApplication later sets the same default again.
        activeLanguage_ = this.languages[this.defaultLanguageIndex];
    }
    
    System.Collections.IEnumerator initWebUser()
    {
        StartCoroutine(startApplication ());
        yield return  0;
    }
    
    void FixedUpdate()
    {
        // Follows the device between the two landscape sides only; portrait, face-up and unknown
        // readings leave the screen orientation as it is.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
            {
            Screen.orientation = ScreenOrientation.LandscapeRight;
            }
            
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
    }
    
    void customExericseChanged()
    {
        // Stops the current run and rebroadcasts the same workout object, so listeners reload it
        // without a new workout being created.
        this.workoutDidStop (this.activeWorkout_);
        workoutProcessor_.end ();
        notificationTarget.BroadcastMessage ("workoutDidChange", this.activeWorkout, SendMessageOptions.DontRequireReceiver);
    }
    
    public string webUser_userCode
    {
        get{return this.webUser_userCode_;}
        set{this.webUser_userCode_ = value;}
    }
    
    public string webUser_userName
    {
        get{return this.webUser_userName_;}
        set{this.webUser_userName_ = value;}
    }
    
    public AppFeatureMode appFeatureMode
    {
        get
        {
            return ApplicationController.staticAppFeatureMode;
        }
    }
    
    public static AppFeatureMode staticAppFeatureMode
    {
        get
        {
            return ApplicationController.appFeatureMode_;
        }
    }
    
    public string version
    {
        get
        {
            return ApplicationController.version_;
        }
    }

    public string guid
    {
        get
        {
            return this.guid_;
        }
    }
        
    public AppSkin activeSkin
    {
        get
        {
            // Lazy default; a call to the setter before the first read replaces it.
            if(this.activeSkin_ == null)
                this.activeSkin_ = this.skins[this.defaultSkinIndex];
            return this.activeSkin_;
        }
        set
        {
            this.activeSkin_ = value;
            // Every assignment broadcasts, even when the same skin is assigned again.
            notificationTarget.BroadcastMessage("skinDidChange", this.activeSkin_, SendMessageOptions.DontRequireReceiver);            
        }
    }
    
    public AppSkin[] availableSkins
    {
        get
        {
            return this.skins;
        }
    }
            
    public LanguagePack activeLanguage
    {
        get
        {
            return this.activeLanguage_;
        }
        set
        {
            this.activeLanguage_ = value;
        }
    }
            	
    public Workout activeWorkout
    {
        get
        {
            return this.activeWorkout_;
        }
        set
        {            
			// This condition reads workoutProcessor_, so assigning a workout before
			// startApplication has added the processor throws. A running or paused workout is
			// stopped and ended before it is replaced, so listeners get workoutDidStop for the old
			// one first.
			if((this.activeWorkout_ != null) && (this.workoutProcessor_.processingState == WorkoutProcessingState.inprocess) || (this.workoutProcessor_.processingState == WorkoutProcessingState.paused)) 
            {                
				this.workoutDidStop(this.activeWorkout_);
				this.workoutProcessor_.end ();
			}
			
            this.activeWorkout_ = value;
            
            // A null value throws here. A workout with no session, or a session with no exercises,
            // is stored but not broadcast.
            if(this.activeWorkout_.session != null && this.activeWorkout_.session.exercises.Count > 0)
            {            
                notificationTarget.BroadcastMessage("workoutDidChange", this.activeWorkout_, SendMessageOptions.DontRequireReceiver);    
            }
         }
    }

    public WorkoutSession activeSession
    {
        get
        {
            // Throws when no workout is active, so activeWorkout must be set first.
            return this.activeWorkout_.session;
        }
        set
        {
            // A null workout keeps the session unset. Otherwise assigning through activeWorkout
            // stops any running workout and broadcasts the change again.
            if (this.activeWorkout_ != null) {
                this.activeWorkout_.session = value;
                this.activeWorkout = this.activeWorkout_;
            }            
        }
    }
    
    public System.Collections.IEnumerator activateSession(WorkoutSession s) {
        // Wrapped in a coroutine so callers can start it with StartCoroutine; the assignment
        // happens on the first step, then one frame is yielded.
        activeSession = s;
        yield return 0;
    }
    
    void didCloseWarningPopupMessage()
    {        
        // Destroys the popup object itself; finishStartingApplication activates it only on the
        // first run.
        Destroy(this.warningPopupMessage);
    }
    
    private WorkoutOptions workoutOptionsFromUserOptions()
    {
        UserOptionsManager options = UserOptionsManager.sharedManager;
        // Only the primary visual cue and the audio theme are copied into the options.
        WorkoutOptions result = new WorkoutOptions();
        result.primaryVisualCue = options.primaryVisualCue;
        result.audioTheme = options.audioTheme;
        return result;
    }
    
    private string getAppUniqueId()
    {
       // A fresh GUID is made on every call but becomes the result only when no id is stored yet.
       // Writing the result back makes the first value persist, so every later call returns the
       // same id.
       string result = PlayerPrefs.GetString("instanceid", System.Guid.NewGuid().ToString()); 
       PlayerPrefs.SetString("instanceid", result);
       return result;
    }
    
    private void workoutDidComplete(Workout workout)
    {	        	
		// Once both surveys are done, the stored post-workout result is sent again as
		// postWorkoutSurveyComplete instead of reopening the panel.
		if(askedFirst && askedSecond)
    	{
        	notificationTarget.BroadcastMessage("workoutDidComplete", workout, SendMessageOptions.DontRequireReceiver);
        	surveyAfterDidFinish(this.postWorkoutSurveyResult_);
        
    	}
    	else
    	{
    		// Offers the post-workout survey, which appears only while askedSecond is still false.
    		bringUpSurvey(false);
        
        	notificationTarget.BroadcastMessage("workoutDidComplete", workout, SendMessageOptions.DontRequireReceiver);
    	}   
    }
    
    private void loadSurveyAnswers(int answerNumber_)
    {
        answerNumber = answerNumber_;
        // A negative count marks both surveys as done with results of -1, so bringUpSurvey shows
        // no panel and beginButtonWasSelected starts a workout on the first press.
        if(answerNumber_ < 0)
        {
            this.askedFirst = true;
            this.askedSecond = true;
            this.postWorkoutSurveyResult_ = -1;
            this.preWorkoutSurveyResult_ = -1;
        }
    }
    
    private void loadSurveyQuestion(string question_)
    {
        question = question_;
    }
    
    /// <summary>
    /// First half of startup. finishStartingApplication does the rest; ServerEventController
    /// broadcasts it once the server's features are applied.
    /// </summary>
    public System.Collections.IEnumerator startApplication()
    {
		this.askedFirst = false;
		this.askedSecond = false;
		this.answerNumber = 0;
		this.question = string.Empty;
		
        this.surveyEnabled = true;
        // New on every run, while guid_ below keeps the same value across runs.
        this.instance_app_id = System.Guid.NewGuid().ToString();
        this.guid_ = getAppUniqueId();
        // Goes through the setter, so skinDidChange is broadcast at startup.
        this.activeSkin = this.skins[this.defaultSkinIndex];
        this.activeLanguage = this.languages[this.defaultLanguageIndex];
        this.notifyTheFontManager();
        // The processor has to exist before any activeWorkout assignment, because that setter
        // reads its state.
        this.workoutProcessor_ = (WorkoutProcessor) this.gameObject.AddComponent("WorkoutProcessor");
        workoutProcessor_.notificationTarget = this.notificationTarget;
        clientServerAPI.setUpInformation();      
		eventManager.GetComponent<ServerEventController>().getPreferencesFromServer();
		
        yield return 0;
		
        
    }
    
    public System.Collections.IEnumerator finishStartingApplication()
    {		
        // Settings are applied first, so listeners already have the stored language, volumes and
        // sound pack when the workout broadcast follows.
        this.initApplicationSettings();
        this.setUpSession();
		yield return 1;
		// Any stored value other than "dial", including an empty one, selects the anatomical
		// indicator.
		this.opacityFocus = UserOptionsManager.sharedManager.opacityFocus == "dial" ? this.dialIndicator : this.anatomicalIndicator;
		
		// Only the dial focus is repositioned here; with the anatomical focus the scene layout is
		// left as it is.
		if(this.opacityFocus.Equals(this.dialIndicator))
			this.opacityFocusLoad(UserOptionsManager.sharedManager.opacityFocus);
			
		// A missing key reads as 1, so the warning shows on the first launch; the flag is cleared
		// before it is shown, so later launches skip it.
		if(PlayerPrefs.GetInt("first_time_run",1) == 1)
        {
			 PlayerPrefs.SetInt("first_time_run",0);
            this.warningPopupMessage.SetActiveRecursively(true);	
		}
		
        notificationTarget.BroadcastMessage("activateSetters", SendMessageOptions.DontRequireReceiver);		
        notificationTarget.BroadcastMessage("appIsReady", null, SendMessageOptions.DontRequireReceiver);
		
        yield return  0;
    }
    
    private void setUpSession(){
        WorkoutOptions wOptions = this.workoutOptionsFromUserOptions();
        WorkoutSession sLast = WorkoutSessionLibrary.sharedManager.getLastPerformedSession();        
        // Assigning through activeWorkout broadcasts workoutDidChange only if the created workout
        // has a session with at least one exercise.
        this.activeWorkout = (WorkoutManager.sharedManager.createWorkout(sLast, wOptions));
    }
    
	public void Start ()
	{
		StartCoroutine(startApplication());
	}
	
	public void initApplicationSettings(){
		// An unknown musicStyle gives the first pack; an unknown language name gives an index of
		// -1, which throws.
		this.activeSoundPack_ = this.soundPacks[System.Math.Max(0, this.soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle))];
        this.activeLanguage_ = this.languages[this.languageIndexFromName(UserOptionsManager.sharedManager.language)];
        // Called again because the stored language may differ from the default set in
        // startApplication.
        this.notifyTheFontManager();
        // Pushes the stored volumes and the chosen sound pack to listeners without changing them.
        notificationTarget.BroadcastMessage("foregroundVolumeDidChange", UserOptionsManager.sharedManager.foregroundVolume, SendMessageOptions.DontRequireReceiver);
        notificationTarget.BroadcastMessage("backgroundVolumeDidChange", UserOptionsManager.sharedManager.backgroundVolume, SendMessageOptions.DontRequireReceiver);
        notificationTarget.BroadcastMessage("musicStyleDidChange", this.activeSoundPack_, SendMessageOptions.DontRequireReceiver);
	}
	
    
    private void workoutDidStop(Workout workout)
    {
        // Marks the stop so that the following workoutDidEnd suppresses the post-workout survey.
        this.surveyEnabled = false;
        notificationTarget.BroadcastMessage("workoutDidStop", this.activeWorkout_, SendMessageOptions.DontRequireReceiver);
        // The survey panel is told directly rather than through the broadcast.
        surveyPanel.GetComponent<surveyPanelResponder>().workoutStopped();
    }
    
    public void workoutDidEnd(Workout workout)
    {
        // A natural end offers the post-workout survey, while an end after a stop skips it;
        // resetting the flag afterwards readies it for the next workout.
        if(this.surveyEnabled){  
            this.bringUpSurvey(false);
        }
        this.surveyEnabled = true;
        notificationTarget.BroadcastMessage("workoutDidEnd", this.activeWorkout_, SendMessageOptions.DontRequireReceiver);
    }
    
    
    private int soundPackIndexFromName(string nm)
    {
        int result = -1;
        // The loop exits at the first match, so duplicate names resolve to the lowest index, and
        // no match gives -1. Example: packs named a, b, b and the name b give 1.
        for(int i = 0;((result == -1) && (i < this.soundPacks.Length)); i ++)
        {
            if(this.soundPacks[i].packName == nm)
            {
                result = i;
            }
        }
        return result;
    }
    
    private int languageIndexFromName(string nm)
    {
        int result = -1;
        // Same first-match search as soundPackIndexFromName; -1 means the name is unknown.
        for(int i = 0;((result == -1) && (i < this.languages.Length)); i ++)
        {
            if(this.languages[i].languageName == nm)
            {
                result = i;
            }
        }
        return result;
    }
    
    public void languageDidChange (string lang)
    {
        int index = this.languageIndexFromName(lang);
        // An unknown name changes nothing: no state, no stored option and no broadcast.
        if(index != -1)
        {
            this.activeLanguage = this.languages[index];
            UserOptionsManager.sharedManager.language = lang;
            this.notifyTheFontManager();
			if(updateLanguageForPanels != null)
				updateLanguageForPanels(activeLanguage_);
            notificationTarget.BroadcastMessage("languageDidChange", this.activeLanguage_, SendMessageOptions.DontRequireReceiver);
            
            // A running or paused workout is stopped and ended only after listeners have received
            // the new language.
            if((this.workoutProcessor_.processingState == WorkoutProcessingState.inprocess) || (this.workoutProcessor_.processingState == WorkoutProcessingState.paused))
            {            
				this.workoutDidStop(this.activeWorkout_);
				this.workoutProcessor_.end ();
			}
        }
    }
    
    public void beginButtonWasSelected()
    {
        
        // First press: askedFirst is false, so no workout starts, and bringUpSurvey shows the
        // pre-workout survey and sets askedFirst. Second press: askedFirst is true, so the workout
        // starts and bringUpSurvey only sets the flag again.
        if(this.askedFirst)
        {
            this.startWorkout();
        }
        this.bringUpSurvey(true);
        
    }
    
    public void bringUpSurvey(bool preSurvey)
    {
        // The panel appears only for a survey not yet asked; askedSecond is set later by
        // surveyAfterDidFinish, not here.
        if((preSurvey && !this.askedFirst) || (!preSurvey && !this.askedSecond))
        {
            this.surveyPanel.SetActiveRecursively(true);
            this.surveyPanel.GetComponent<surveyPanelResponder>().setUpSurvey(this.answerNumber, this.question);
        }
        
        if(preSurvey == true)
        {
			this.askedFirst = true;
        }
    }
    
    public void surveyAfterDidFinish(int result)
    {
        this.postWorkoutSurveyResult_ = result;
        notificationTarget.BroadcastMessage("postWorkoutSurveyComplete", result, SendMessageOptions.DontRequireReceiver);
        // Once this is set, workoutDidComplete sends the stored result again on later completions
        // instead of reopening the panel.
        this.askedSecond = true;
    }
    
    public void surveyBeforeDidFinish(int result)
    {
        // askedFirst is not set here, because bringUpSurvey already set it when the panel was
        // offered.
        this.preWorkoutSurveyResult_ = result;
        notificationTarget.BroadcastMessage("preWorkoutSurveyComplete", result, SendMessageOptions.DontRequireReceiver);
    }
    
    public void startWorkout ()
    {
		//Saving workout Start Time:
		PlayerPrefs.SetString("workoutStartTime", System.DateTime.Now.ToString());
		// With no course and no custom session the workout has no session, and nothing begins.
		if(this.activeWorkout != null && this.activeWorkout.session != null)
		{
			this.workoutProcessor_.begin (this.activeWorkout);
		}
    }

    public void pauseButtonWasSelected ()
    {
		// Pause works only from inprocess and resume only from paused, so a repeated press does
		// nothing.
		if((this.activeWorkout != null) && (this.workoutProcessor_.processingState == WorkoutProcessingState.inprocess)) {
			this.workoutProcessor_.pause ();
		}
    }
    
    public void resumeButtonWasSelected ()
    {
		if((this.activeWorkout != null) && (this.workoutProcessor_.processingState == WorkoutProcessingState.paused)) {
			this.workoutProcessor_.resume ();
		}
    }
    
    public void stopButtonWasSelected ()
    {
		// Stops and ends the processor in whatever state it is in, as long as a workout exists.
		if(this.activeWorkout != null) {
			this.workoutDidStop(this.activeWorkout);
			this.workoutProcessor_.end ();
		}
    }
    
    public void foregroundVolumeDidChange(float level)
    {
        UserOptionsManager.sharedManager.foregroundVolume = level;
        notificationTarget.BroadcastMessage("foregroundVolumeDidChange", level, SendMessageOptions.DontRequireReceiver);
    }
    
    public void backgroundVolumeDidChange(float level)
    {
        UserOptionsManager.sharedManager.backgroundVolume = level;
        notificationTarget.BroadcastMessage("backgroundVolumeDidChange", level, SendMessageOptions.DontRequireReceiver);
    }	
	
    public void chimeAtEndOfWorkoutDidChange(bool shouldChime)
    {
        // Stored as 1 or 0, while listeners receive the bool.
        UserOptionsManager.sharedManager.chimeAtEndOfWorkout = (shouldChime) ? 1 : 0;
        notificationTarget.BroadcastMessage("chimeAtEndOfWorkoutDidChange", shouldChime, SendMessageOptions.DontRequireReceiver);
    }

    public void chimeBetweenExerciseDidChange(bool shouldChime)
    {
        UserOptionsManager.sharedManager.chimeBetweenExercise = (shouldChime) ? 1 : 0;
        notificationTarget.BroadcastMessage("chimeBetweenExerciseDidChange", shouldChime, SendMessageOptions.DontRequireReceiver);
    }
    
    public void musicStyleDidChange(string style)
    {
        UserOptionsManager.sharedManager.musicStyle = style;
        Debug.Log(UserOptionsManager.sharedManager.musicStyle);
        // An unknown style name gives an index of -1, and the first pack is used for it.
        this.activeSoundPack_ = this.soundPacks[System.Math.Max(0, this.soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle))];
        notificationTarget.BroadcastMessage("musicStyleDidChange", this.activeSoundPack_, SendMessageOptions.DontRequireReceiver);
    }
    
    public void workoutLevelDidChange(int level)
    {
        // Stored without a broadcast; the course pattern, timing and duration handlers below
        // behave the same way.
        UserOptionsManager.sharedManager.workoutLevel = level;
    }
    
    public void workoutPattern_CourseDidChange(int pattern)
    {
        UserOptionsManager.sharedManager.workoutPattern_course = pattern;
    }
    
    public void workoutTiming_CourseDidChange(int timing)
    {
        UserOptionsManager.sharedManager.workoutTiming_course = timing;
    }
    
    public void workoutDuration_CourseDidChange(int duration)
    {
        UserOptionsManager.sharedManager.workoutDuration_course = duration;
    }
    
    public void anatomicalOpacityDidChange(float opacity)
    {
        UserOptionsManager.sharedManager.anatomicalOpacity = opacity;
        notificationTarget.BroadcastMessage("anatomicalOpacityDidChange", opacity, SendMessageOptions.DontRequireReceiver);
    }
    
    public void dialOpacityDidChange(float opacity)
    {
        // Stored without a broadcast, unlike the anatomical opacity.
        UserOptionsManager.sharedManager.dialOpacity = opacity;
    }

    public void opacityChanged(float opacity)
    {
        // Sent only to the anatomical indicator and not stored, unlike anatomicalOpacityDidChange.
        this.anatomicalIndicator.BroadcastMessage("didChangeOpacity", opacity, SendMessageOptions.DontRequireReceiver);
    }

    public void didSelectSwapIndicatorLeft()
    {
        // Acts only while the dial has focus, so the flip below always moves focus to the
        // anatomical indicator. The old focus is sent true and the new one false.
        if(this.opacityFocus.Equals(this.dialIndicator))
        {
            this.opacityFocus.BroadcastMessage("swapIndicatorWasSelected", true, SendMessageOptions.DontRequireReceiver);
            this.opacityFocus = this.opacityFocus == this.dialIndicator ? this.anatomicalIndicator : this.dialIndicator;
            this.opacityFocus.BroadcastMessage("swapIndicatorWasSelected", false, SendMessageOptions.DontRequireReceiver);
            UserOptionsManager.sharedManager.opacityFocus = this.opacityFocus == this.dialIndicator ? "dial" : "anatomical";
            notificationTarget.BroadcastMessage("indicatorWasSwitched", UserOptionsManager.sharedManager.opacityFocus, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void didSelectSwapIndicatorRight()
    {
        // Mirrors didSelectSwapIndicatorLeft: acts only while the anatomical indicator has focus,
        // and moves focus to the dial.
        if(this.opacityFocus.Equals(this.anatomicalIndicator))
        {
            this.opacityFocus.BroadcastMessage("swapIndicatorWasSelected", true, SendMessageOptions.DontRequireReceiver);
            this.opacityFocus = this.opacityFocus == this.dialIndicator ? this.anatomicalIndicator : this.dialIndicator;
            this.opacityFocus.BroadcastMessage("swapIndicatorWasSelected", false, SendMessageOptions.DontRequireReceiver);
            UserOptionsManager.sharedManager.opacityFocus = this.opacityFocus == this.dialIndicator ? "dial" : "anatomical";

            notificationTarget.BroadcastMessage("indicatorWasSwitched", UserOptionsManager.sharedManager.opacityFocus, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void opacityFocusLoad(string focus)
    {
        // Each part copies position and scale from an anchor transform held by the responders.
        // "dial" puts the anatomical, lung and shadow parts at their upper-left anchors and
        // centres the dial; any other value centres them and moves the dial to its upper-right
        // anchor.
        if(focus == "dial")
        {
            this.anatomicalIndicator.transform.position = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().upperLeftAnaPosition.position;
            this.lungIndicator.transform.position = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().upperLeftLungsPosition.position;
            this.shadow.transform.position = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().upperLeftShadowPosition.position;
            this.dialIndicator.transform.position = this.dialIndicator.transform.FindChild("dialContent").GetComponent<DialIndicatorResponder>().centerPosition.position;

            this.anatomicalIndicator.transform.localScale = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().upperLeftAnaPosition.localScale;
            this.lungIndicator.transform.localScale = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().upperLeftLungsPosition.localScale;
            this.shadow.transform.localScale = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().upperLeftShadowPosition.localScale;
            this.dialIndicator.transform.localScale = this.dialIndicator.transform.FindChild("dialContent").GetComponent<DialIndicatorResponder>().centerPosition.localScale;
   
            this.opacityFocus = this.dialIndicator;

            UserOptionsManager.sharedManager.opacityFocus = "dial";
        }
        else
        {
            this.anatomicalIndicator.transform.position = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().anaCenterPosition.position;
            this.lungIndicator.transform.position = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().lungCenterPosition.position;
            this.shadow.transform.position = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().shadowCenterPosition.position;
            this.dialIndicator.transform.position = this.dialIndicator.transform.FindChild("dialContent").GetComponent<DialIndicatorResponder>().upperRightPosition.position;

            this.anatomicalIndicator.transform.localScale = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().anaCenterPosition.localScale;
            this.lungIndicator.transform.localScale = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().lungCenterPosition.localScale;
            this.shadow.transform.localScale = this.anatomicalIndicator.GetComponent<AnatomicalIndicatorResponder>().shadowCenterPosition.localScale;
            this.dialIndicator.transform.localScale = this.dialIndicator.transform.FindChild("dialContent").GetComponent<DialIndicatorResponder>().upperRightPosition.localScale;
   
            this.opacityFocus = this.anatomicalIndicator;

            // Any focus value other than "dial" ends up stored as "anatomical".
            UserOptionsManager.sharedManager.opacityFocus = "anatomical";
        }
    }
    
    public string getEmail(){
        // Returns the account user name held by clientServerAPI.
        return clientServerAPI.getUsername();
    }

    void notifyTheFontManager()
    {
        // Non-unicode packs use the normal font set. Unicode packs get a named set only for these
        // four language names, and any other unicode language leaves the font manager unchanged.
        if(!this.activeLanguage_.unicode)
        {
            UISpriteTextFormatManager.updatedLanguage("normal");
        }
        else
        {
            if(this.activeLanguage_.unicode && this.activeLanguage_.languageName == "chinese")
            {
                UISpriteTextFormatManager.updatedLanguage("chinese");
            }
            else if(this.activeLanguage_.unicode && this.activeLanguage_.languageName == "japanese")
            {
                UISpriteTextFormatManager.updatedLanguage("japanese");
            }
            else if(this.activeLanguage_.unicode && this.activeLanguage_.languageName == "korean")
            {
                UISpriteTextFormatManager.updatedLanguage("korean");
            }
            else if(this.activeLanguage_.unicode && this.activeLanguage_.languageName == "russian")
            {
                UISpriteTextFormatManager.updatedLanguage("russian");
            }
        }
    }
    
}
