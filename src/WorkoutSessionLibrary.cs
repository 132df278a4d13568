/*
 * Keeps one shared catalogue of breathing sessions in three groups: fixed stock sessions built
 * from hashes, custom sessions stored as JSON in UserOptionsManager.sharedManager.customSessions,
 * and server-supplied courses that each come in beginner, intermediate and advanced variants. The
 * variants live in symptomBackEnd_, one dictionary per course, while symptomSessions_ holds the
 * one chosen variant per course at the same index. Lists fill lazily: the accessors and
 * getLastPerformedSession call init, which loads custom sessions and then stock sessions, and
 * courses arriving after that are appended directly by addWorkoutsFromServer. createNewSession and
 * deleteCustomSessionAtIndex rewrite the stored JSON through persistCustomSessions, and
 * clearForLogout resets lists and flags so the next access reloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class WorkoutSessionLibrary {
	
	// implement singleton
	private static readonly WorkoutSessionLibrary _sharedInstance = new WorkoutSessionLibrary();
	
	// has library been initialized with data?
	private bool initialized_;
	
	// library of stock workout sessions - beginner, intermediate, advanced
	private List<WorkoutSession> stockBeginnerSessions_;
	private List<WorkoutSession> stockIntermediateSessions_;
	private List<WorkoutSession> stockAdvancedSessions_;
	
	// sessions, ideally read from somewhere
	private List<WorkoutSession>	customSessions_;
	
	// backend storage for all symptom sessions
	private List<Dictionary<string, WorkoutSession>> 	symptomBackEnd_;
	
	// courses, ideally read from somewhere
	private List<WorkoutSession>	symptomSessions_;
	
	// has server loaded and done first load of sessions?
	private bool					serverFirstLoad;
	
	// accessors
	public static WorkoutSessionLibrary sharedManager {
		// The static readonly instance survives scene loads such as Application.LoadLevel, so its
		// lists persist until clearForLogout empties them.
		get {
			return _sharedInstance;
		}
	}
	
	#region unity lifecycle
	private void Start () {
		this.serverFirstLoad = true;
	}
	#endregion
	
	// get the session with which we should begin execution, depending upon user options
	public WorkoutSession getLastPerformedSession () {
		
		// Loads custom and stock sessions on the first call; later calls reuse what is already
		// loaded.
		this.init();
		
		WorkoutSession returnSession = null;
		
		// catch final user-generated session, reset to first item.  If user has more user-generated
		// sessions than symptom sessions, may startle them, but not too much
		if ( UserOptionsManager.sharedManager.workoutLevel == ((this.customSessions_.Count+this.symptomSessions_.Count)-1) &&
			 UserOptionsManager.sharedManager.workoutPattern_course > (this.customSessions_.Count+this.symptomSessions_.Count)) {
			// Example with 3 courses and 2 custom sessions: workoutLevel 4 and
			// workoutPattern_course 6 trigger this reset to level 0, pattern 0 and timing 2, so
			// the next branch picks course 0.
			Debug.Log("setting things to defaults");
			UserOptionsManager.sharedManager.workoutLevel = 0;
			UserOptionsManager.sharedManager.workoutPattern_course = 0;
			UserOptionsManager.sharedManager.workoutTiming_course = 2;
		}
		
		// Course sessions use workoutLevel values from 0 to the course count minus 1; any higher
		// level falls to the branches below, which choose by workoutPattern_course.
		if ( UserOptionsManager.sharedManager.workoutLevel <= (this.symptomSessions_.Count-1) ) {
			ApplicationController localAppCont = GameObject.Find("Application").GetComponent<ApplicationController>();
			
			// set our control modes
			List<string> courseModes 	= new List<string>();
		 	LanguagePack useLanguagePack = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
			
			// The feature mode decides the course-mode labels; lite and free also force
			// workoutLevel back to 0.
			if ( localAppCont.appFeatureMode == AppFeatureMode.full ) {
				courseModes.Add(useLanguagePack.beginner);
				courseModes.Add(useLanguagePack.intermediate);
				courseModes.Add(useLanguagePack.advanced);
			} else if ( localAppCont.appFeatureMode == AppFeatureMode.lite ) {
				UserOptionsManager.sharedManager.workoutLevel = 0;
				courseModes.Add(useLanguagePack.beginner);
				courseModes.Add(useLanguagePack.buyFullVersion);
			} else if ( localAppCont.appFeatureMode == AppFeatureMode.free ) {
				UserOptionsManager.sharedManager.workoutLevel = 0;
				courseModes.Add(useLanguagePack.beginner);
			}
			
			// set the rest of the control nodes
			List<string> breathItems = new List<string>();
			breathItems.Add("2");
			breathItems.Add("3");
			breathItems.Add("4");
			breathItems.Add("5");
			breathItems.Add("6");
			
			List<string> cycleDurations = new List<string>();
				
			// Free and lite modes also force workoutDuration_course to 0 as a side effect of this
			// call.
			if ( localAppCont.appFeatureMode == AppFeatureMode.free || localAppCont.appFeatureMode == AppFeatureMode.lite ) {
				UserOptionsManager.sharedManager.workoutDuration_course = 0;				
				cycleDurations.Add("7");
			} else {
				cycleDurations.Add("5");
				cycleDurations.Add("10");
				cycleDurations.Add("15");
				cycleDurations.Add("20");
				cycleDurations.Add("25");
				cycleDurations.Add("30");
				cycleDurations.Add("40");
				cycleDurations.Add("50");
				cycleDurations.Add("60");
			}
			
			// Copies the name into scratchName and derives every step's duration again from its
			// ratio, so repeated calls give the same timings.
			returnSession		= this.courseSessionFromUserOptions();
			returnSession.scratchName = returnSession.name;
			for ( int i=0; i < returnSession.exercises.Count; i++ ) {
				for ( int j=0; j < returnSession.exercises[i].steps.Count; j++ ) {
					// Example: a step with ratio 4 gets 4 × 1.25 = 5 seconds. Server courses
					// arrive with duration equal to the raw count, so this rescales them.
					returnSession.exercises[i].steps[j].duration = returnSession.exercises[i].steps[j].ratio * 1.25f;
				}
			}
		} else if ( UserOptionsManager.sharedManager.workoutPattern_course > (this.customSessions_.Count+this.symptomSessions_.Count-1) || this.customSessions_.Count == 0) {
			// if the user was on a CUSTOM selection and they've deleted all CUSTOM sessions we're READ to use
			// they'll receive an introductory session
			UserOptionsManager.sharedManager.workoutLevel = 0;
			// Resetting both options means the following call reads course 0 at level 0.
			UserOptionsManager.sharedManager.workoutPattern_course = 0;
			returnSession		= this.courseSessionFromUserOptions();
			// With no courses either, there is no session to begin with, and null is returned.
			if ( returnSession != null ) {
				returnSession.scratchName = returnSession.name;
				for ( int i=0; i < returnSession.exercises.Count; i++ ) {
					for ( int j=0; j < returnSession.exercises[i].steps.Count; j++ ) {
						returnSession.exercises[i].steps[j].duration = returnSession.exercises[i].steps[j].ratio * 1.25f;
					}
				}
			}
		} else {
			// load the session by user options, and retrieve a dictionary (representing the session)
			returnSession		= this.customSessions_[ UserOptionsManager.sharedManager.workoutPattern_course > (this.customSessions_.Count-1) ? 0 : UserOptionsManager.sharedManager.workoutPattern_course];
			
			// update the number of repetitions required to hit the time target selected
			for ( int i=0; i < returnSession.exercises.Count; i++ ) {
				float totalCycles;
				// Divides the target in seconds by the exercise's duration(). Example:
				// selectedDuration 1 with duration() 7 gives 60 / 7 ≈ 8.57, which Ceil rounds up
				// to 9 repetitions.
				totalCycles = (returnSession.exercises[i].selectedDuration*60.0f)/returnSession.exercises[i].duration();
				returnSession.exercises[i].repetitions = (int)Mathf.Ceil(totalCycles);
			}
		}
		
		return returnSession;
	}
	
	// create a new user session with name and save it
	public WorkoutSession createNewSession ( string name ) {
		// A new custom session gets one exercise with inhale 2 and exhale 3, its name doubles as
		// scratch name, and isStock is false. It is appended and the stored JSON is rewritten at
		// once, so customSessions_ must already exist through init.
		WorkoutSession newSession = this.sessionWithHash(iTween.Hash( "stock", false,
						 										      "name", name,
						 										      "scratch_name", name,
						 										      "inhale", 2,
						 										      "exhale", 3));
		this.customSessions_.Add(newSession);
		this.persistCustomSessions();
		
		return newSession;
	}
	
	// this returns a list of the custom sessions, and deletes the custom session at posn idx
	public List<WorkoutSession> deleteCustomSessionAtIndex ( int idx ) {
		// An index at or past Count changes nothing and skips persisting. The live list is
		// returned either way, so callers hold the same instance the library keeps.
		if ( idx < this.customSessions_.Count ) {
			this.customSessions_.RemoveAt(idx);
			this.persistCustomSessions();
		}
		return this.customSessions_;
	}

	
	// get a course session from user options
	private WorkoutSession courseSessionFromUserOptions () {
		
		WorkoutSession returnSession = null;
		// The level is range-checked; a pattern past the courses falls back to the first one. With
		// no courses the result is null.
		if (UserOptionsManager.sharedManager.workoutLevel < this.symptomSessions_.Count) {
			// Example: with 3 courses, workoutPattern_course 5 exceeds 2 and index 0 is used,
			// while pattern 1 picks the second course.
			returnSession = this.symptomSessions_[UserOptionsManager.sharedManager.workoutPattern_course > (this.symptomSessions_.Count-1) ? 0 : UserOptionsManager.sharedManager.workoutPattern_course];
		}
		
		return returnSession;
	}
	
	// create a session from a hashtable
	public WorkoutSession sessionWithHash ( Hashtable info ) {
		// Builds a session holding exactly one exercise from the hash. Stock sessions, new custom
		// sessions and the default exercise in addExerciseToSession are all made here.
		WorkoutSession returnSession = new WorkoutSession();
		
		// "name" is required: a missing key yields null from the Hashtable and ToString throws.
		returnSession.name 			= info["name"].ToString();
		
		if ( info.ContainsKey ( "scratch_name" )) {
			returnSession.scratchName	= info["scratch_name"].ToString();
		}
		
		if ( info.ContainsKey ( "description" )) {
			returnSession.description = info["description"].ToString();
		}
		
		// "stock" gives isStock its value; createNewSession passes "stock" = false.
		if ( info.ContainsKey ( "stock" )) {
			// Values are unboxed with direct casts, so "stock" must hold a bool and "stock-id" an
			// int. "stock-id" is read only when "stock" is present.
			returnSession.isStock = (bool) info["stock"];
			if ( info.ContainsKey( "stock-id" )) {
				returnSession.stockId = (int) info["stock-id"];
			}
		}
		
		// Exercise defaults are one repetition, a one-minute selection and no pause; the hash may
		// override pause and repetitions.
		WorkoutExercise returnExercise = new WorkoutExercise();
		returnExercise.name = string.Empty;
		returnExercise.repetitions = 1;
		returnExercise.selectedDuration = 1.0f;
		returnExercise.pauseDuration = 0.0f;
		// Each numeric key counts only when present and above zero, so a 0 in the hash adds no
		// step and keeps the default.
		if ( info.ContainsKey( "pause_duration_in_seconds" ) && (int)info["pause_duration_in_seconds"] > 0 ) {
			returnExercise.pauseDuration = (int)info["pause_duration_in_seconds"];
		}
		if ( info.ContainsKey( "duration_in_reps" ) && (int)info["duration_in_reps"] > 0 ) {
			returnExercise.repetitions = (int)info["duration_in_reps"];
		}
		if ( info.ContainsKey( "inhale" ) && (int)info["inhale"] > 0 ) {
			// Steps are added in a fixed order (inhale, inhale retain, exhale, exhale retain),
			// whatever order the hash lists them in. Each gets duration equal to its count in
			// seconds and ratio equal to the count; for example, inhale 2 and exhale 3 give steps
			// of 2.0 and 3.0 seconds.
			returnExercise.steps.Add( new InhaleActivity("inhale", 1.0f*(int)info["inhale"], (int)info["inhale"]));
		}
		if ( info.ContainsKey( "inhaleretain" ) && (int)info["inhaleretain"] > 0 ) {
			returnExercise.steps.Add( new InhaleRetainActivity("inhale retain", 1.0f*(int)info["inhaleretain"], (int)info["inhaleretain"]));
		}
		if ( info.ContainsKey( "exhale" ) && (int)info["exhale"] > 0 ) {
			returnExercise.steps.Add( new ExhaleActivity("exhale", 1.0f*(int)info["exhale"], (int)info["exhale"]));
		}
		if ( info.ContainsKey( "exhaleretain" ) && (int)info["exhaleretain"] > 0 ) {
			returnExercise.steps.Add( new ExhaleRetainActivity("exhale retain", 1.0f*(int)info["exhaleretain"], (int)info["exhaleretain"]));
		}

		// Callers that rely on the single exercise read exercises[0], as addExerciseToSession
		// does.
		returnSession.exercises.Add( returnExercise );
		
		return returnSession;
	}
	
	// create a session from a hashtable
	public WorkoutExercise exerciseWithHash ( Hashtable info ) {
			// Same exercise construction as sessionWithHash, without a surrounding session.
			// addWorkoutsFromServer uses it for every server exercise, so zero retain counts there
			// produce no retain steps.
			WorkoutExercise returnExercise = new WorkoutExercise();
			returnExercise.name = string.Empty;
			returnExercise.repetitions = 1;
			returnExercise.selectedDuration = 1.0f;
			returnExercise.pauseDuration = 0.0f;
			if ( info.ContainsKey( "pause_duration_in_seconds" ) && (int)info["pause_duration_in_seconds"] > 0 ) {
				returnExercise.pauseDuration = (int)info["pause_duration_in_seconds"];
			}
			if ( info.ContainsKey( "duration_in_reps" ) && (int)info["duration_in_reps"] > 0 ) {
				returnExercise.repetitions = (int)info["duration_in_reps"];
			}
			if ( info.ContainsKey( "inhale" ) && (int)info["inhale"] > 0 ) {
				returnExercise.steps.Add( new InhaleActivity("inhale", 1.0f*(int)info["inhale"], (int)info["inhale"]));
			}
			if ( info.ContainsKey( "inhaleretain" ) && (int)info["inhaleretain"] > 0 ) {
				returnExercise.steps.Add( new InhaleRetainActivity("inhale retain", 1.0f*(int)info["inhaleretain"], (int)info["inhaleretain"]));
			}
			if ( info.ContainsKey( "exhale" ) && (int)info["exhale"] > 0 ) {
				returnExercise.steps.Add( new ExhaleActivity("exhale", 1.0f*(int)info["exhale"], (int)info["exhale"]));
			}
			if ( info.ContainsKey( "exhaleretain" ) && (int)info["exhaleretain"] > 0 ) {
				returnExercise.steps.Add( new ExhaleRetainActivity("exhale retain", 1.0f*(int)info["exhaleretain"], (int)info["exhaleretain"]));
			}
			
		return returnExercise;
	}

	
	// initialize if not already initialized
	private void init () {
		
		// Custom sessions load before stock ones; initStockSessions also fills symptomSessions_
		// from any courses already held in symptomBackEnd_.
		if ( ! this.initialized_ ) {
			this.initCustomSessions();
			this.initStockSessions();
		}
		
		// Set after loading so accessors skip init from now on; clearForLogout clears it to force
		// a reload.
		this.initialized_ = true;
		
	}
	
	// convert from object to simple string representation, for passage to server
	public string turnSessionIntoJson ( WorkoutSession session ) {
		// Produces the same per-session shape that persistCustomSessions writes: name,
		// scratch_name and an exercises array of selectedduration, pauseduration and one ratio per
		// step type.
		Hashtable hash = new Hashtable();
		hash.Add ( "name", session.name );
		hash.Add ( "scratch_name", session.scratchName);
		
		ArrayList exPile = new ArrayList();
		
		for ( int i = 0;i<session.exercises.Count;i++ ) {
			Hashtable ex = new Hashtable();
			ex.Add ( "name", string.Empty );
			// Durations are truncated to int, so a 1.5-minute selection is written as 1.
			ex.Add ( "selectedduration", (int)session.exercises[i].selectedDuration);
			ex.Add ( "pauseduration", (int)session.exercises[i].pauseDuration);
			
			for ( int j=0;j<session.exercises[i].steps.Count;j++ ) {
				// Each step type maps to its own key, so an exercise holding two steps of one type
				// makes Hashtable.Add throw on the repeated key.
				if ( session.exercises[i].steps[j] is InhaleActivity ) {
					ex.Add("inhale", session.exercises[i].steps[j].ratio );
				}
				if ( session.exercises[i].steps[j] is InhaleRetainActivity) {
					ex.Add("inhaleretain", session.exercises[i].steps[j].ratio );
				}
				if ( session.exercises[i].steps[j] is ExhaleActivity ) {
					ex.Add("exhale", session.exercises[i].steps[j].ratio );
				}
				if ( session.exercises[i].steps[j] is ExhaleRetainActivity ) {
					ex.Add("exhaleretain", session.exercises[i].steps[j].ratio );
				}
			}
			
			exPile.Add(ex);
		}
		
		hash.Add("exercises", exPile );
		
		// JsonFx's JsonWriter turns the Hashtable and ArrayList tree into a JSON object string.
		return JsonWriter.Serialize( hash );
	}
	
	// save all customSessions to json in ratio format
	public void persistCustomSessions () {
		// Serializes the whole custom list, not only the changed session, into a JSON array that
		// initCustomSessions reads back.
		ArrayList outerPile = new ArrayList();
		
		for ( int i=0; i < this.customSessions_.Count; i++ ) {
			Hashtable session = new Hashtable();
			
			session.Add("name", this.customSessions_[i].name);
			session.Add("scratch_name", this.customSessions_[i].scratchName);
			
			ArrayList exPile = new ArrayList();
			for ( int j=0;j<this.customSessions_[i].exercises.Count;j++ ) {
				Hashtable ex = new Hashtable();
				ex.Add ( "name", string.Empty );
				// Truncated to int as in turnSessionIntoJson, so fractions of a minute are lost on
				// reload.
				ex.Add ( "selectedduration", (int)this.customSessions_[i].exercises[j].selectedDuration);
				ex.Add ( "pauseduration", (int)this.customSessions_[i].exercises[j].pauseDuration);
				
				// Only ratios are stored. initCustomSessions derives each duration again as ratio
				// × 1.25, so durations set elsewhere are not kept.
				for ( int k=0;k<this.customSessions_[i].exercises[j].steps.Count;k++ ) {
					if ( this.customSessions_[i].exercises[j].steps[k] is InhaleActivity ) {
						ex.Add("inhale", this.customSessions_[i].exercises[j].steps[k].ratio );
					}
					if ( this.customSessions_[i].exercises[j].steps[k] is InhaleRetainActivity) {
						ex.Add("inhaleretain", this.customSessions_[i].exercises[j].steps[k].ratio );
					}
					if ( this.customSessions_[i].exercises[j].steps[k] is ExhaleActivity ) {
						ex.Add("exhale", this.customSessions_[i].exercises[j].steps[k].ratio );
					}
					if ( this.customSessions_[i].exercises[j].steps[k] is ExhaleRetainActivity ) {
						ex.Add("exhaleretain", this.customSessions_[i].exercises[j].steps[k].ratio );
					}
				}
				exPile.Add(ex);
			}
			
			session.Add("exercises", exPile);
			outerPile.Add(session);
		}
		
		string json = JsonWriter.Serialize( outerPile );
		
		// Writing and broadcasting happen only when the JSON differs from what is stored, so a
		// save with no change sends no notification.
		if ( json != UserOptionsManager.sharedManager.customSessions ) {
			UserOptionsManager.sharedManager.customSessions = json;
			
			// BroadcastMessage calls customExercisesWereSaved with the new JSON on the
			// notification target and its children; DontRequireReceiver lets it pass when none
			// handles it.
			GameObject.Find("Application").GetComponent<ApplicationController>().notificationTarget.BroadcastMessage("customExercisesWereSaved",
									 UserOptionsManager.sharedManager.customSessions,
									 SendMessageOptions.DontRequireReceiver);
		}
	}
	
	// helper method to retrieve a key from a json string
	private string helper_getAttribute( string inp, string key) {
		string returnString = null;
		Dictionary<string, object> tmp = JsonReader.Deserialize<Dictionary<string, object>>(inp);
		
		if ( tmp.ContainsKey(key) ) {
			returnString = JsonWriter.Serialize( tmp[key] );
		}
		
		return returnString;
	}
	
	public void addExerciseToSession ( WorkoutSession sess) {
		// Reuses sessionWithHash to make a default exercise with inhale 2 and exhale 2, then
		// discards the temporary session. This method does not call persistCustomSessions.
		WorkoutSession defaultSession = this.sessionWithHash( iTween.Hash( "name", string.Empty,
						 										  "inhale", 2,
						 										  "exhale", 2));
		sess.exercises.Add(defaultSession.exercises[0]);
	}
	
	// from a json object representing courses, as returned by the server
	public void addWorkoutsFromServer ( string data ) {
		
		// The lists are rebuilt when missing or when serverFirstLoad is set, as after
		// clearForLogout; later calls keep earlier courses and append to them.
		if ( this.symptomSessions_ == null || this.symptomBackEnd_ == null || this.serverFirstLoad ) {
			this.symptomSessions_ = new List<WorkoutSession>();
			this.symptomBackEnd_  = new List<Dictionary<string, WorkoutSession>>();
			this.serverFirstLoad  = false;
		}		
		
		Dictionary<string, WorkoutSession> 	symptom = new Dictionary<string, WorkoutSession>();
		// Expects an object with symptom_name, symptom_detail and exercises. exercises holds
		// level1, level2 and level3 arrays of objects with int fields inhale, inhale_retain,
		// exhale, exhale_retain, pause_duration_in_seconds and duration_in_reps; a missing key
		// throws KeyNotFoundException.
		Dictionary<string, object> 			allLevels = JsonReader.Deserialize<Dictionary<string, object>>(data);						// extract all workouts from server / symptom
		Dictionary<string, object>			levels					= (Dictionary<string, object>) allLevels["exercises"];

		// level 1
		System.Array 					level1 					= (System.Array) levels["level1"];
		// All three level sessions share the course name and detail and differ only in their
		// exercises.
		WorkoutSession					sessionBeginner			= new WorkoutSession();
		sessionBeginner.name									= (string) allLevels["symptom_name"];
		sessionBeginner.description								= (string) allLevels["symptom_detail"];
		sessionBeginner.scratchName								= string.Empty;
		sessionBeginner.isStock									= false;
		
		// One exercise per array entry, kept in server order.
		for ( int i=0; i<level1.Length; i++) {					// extract exercises from level
			Dictionary<string, object> 	tmpExercise 			= level1.GetValue(i) as Dictionary<string, object>;		// extract a specific exercise from level format
			
			sessionBeginner.exercises.Add( this.exerciseWithHash( iTween.Hash( "inhale", (int)tmpExercise["inhale"],
						 										     	   "inhaleretain", (int)tmpExercise["inhale_retain"],
						 										     	   "exhale", (int)tmpExercise["exhale"],
						 										     	   "exhaleretain", (int)tmpExercise["exhale_retain"],
												 						   "pause_duration_in_seconds", (int)tmpExercise["pause_duration_in_seconds"],
																		   "duration_in_reps", (int)tmpExercise["duration_in_reps"]
																		   )));
		}
		// level1, level2 and level3 are stored under beginner, intermediate and advanced, the keys
		// that initStockSessions and updateSessionFromNameAndDifficulty look up.
		symptom["beginner"] = sessionBeginner;
		
		// level 2
		System.Array 					level2					= (System.Array) levels["level2"];
		WorkoutSession					sessionIntermediate		= new WorkoutSession();
		sessionIntermediate.name								= (string) allLevels["symptom_name"];
		sessionIntermediate.description							= (string) allLevels["symptom_detail"];
		sessionIntermediate.scratchName							= string.Empty;
		sessionIntermediate.isStock								= false;
		
		for ( int i=0; i<level2.Length; i++) {					// extract exercises from level
			Dictionary<string, object> 	tmpExercise 			= level2.GetValue(i) as Dictionary<string, object>;		// extract a specific exercise from level format
			
			sessionIntermediate.exercises.Add( this.exerciseWithHash( iTween.Hash( "inhale", (int)tmpExercise["inhale"],
						 										     	   "inhaleretain", (int)tmpExercise["inhale_retain"],
						 										     	   "exhale", (int)tmpExercise["exhale"],
						 										     	   "exhaleretain", (int)tmpExercise["exhale_retain"],
												 						   "pause_duration_in_seconds", (int)tmpExercise["pause_duration_in_seconds"],
																		   "duration_in_reps", (int)tmpExercise["duration_in_reps"]
								)));
		}
		symptom["intermediate"] = sessionIntermediate;
		
		// level 3
		System.Array 					level3			= (System.Array) levels["level3"];
		WorkoutSession					sessionAdvanced	= new WorkoutSession();
		sessionAdvanced.name							= (string) allLevels["symptom_name"];
		sessionAdvanced.description						= (string) allLevels["symptom_detail"];
		sessionAdvanced.scratchName						= string.Empty;
		sessionAdvanced.isStock							= false;
		
		for ( int i=0; i<level3.Length; i++) {					// extract exercises from level
			Dictionary<string, object> 	tmpExercise 			= level3.GetValue(i) as Dictionary<string, object>;		// extract a specific exercise from level format
			
			sessionAdvanced.exercises.Add( this.exerciseWithHash( iTween.Hash( "inhale", (int)tmpExercise["inhale"],
						 										     	   "inhaleretain", (int)tmpExercise["inhale_retain"],
						 										     	   "exhale", (int)tmpExercise["exhale"],
						 										     	   "exhaleretain", (int)tmpExercise["exhale_retain"],
												 						   "pause_duration_in_seconds", (int)tmpExercise["pause_duration_in_seconds"],
																		   "duration_in_reps", (int)tmpExercise["duration_in_reps"]
								)));
		}
		symptom["advanced"] = sessionAdvanced;
		
		// add our symptom back end to itself
		this.symptomBackEnd_.Add(symptom);
		
		// Once initialized, initStockSessions does not run again, so the course joins the visible
		// list here, at the level the timing option selects.
		if ( this.initialized_ ) {
			// Timing 0, 1 or 2 maps to beginner, intermediate or advanced; other values fall
			// outside the three-name array.
			this.symptomSessions_.Add(symptom[new string[] { "beginner", "intermediate", "advanced" }[UserOptionsManager.sharedManager.workoutTiming_course]]);
		}
	}
	
	// load user-generated custom sessions
	private void initCustomSessions() {

		// Called only from init before initialized_ is set, so each load starts a new list and
		// entries from before a logout are not doubled.
		if ( ! this.initialized_ )
			this.customSessions_ = new List<WorkoutSession>();
		
		// user configuration is held in json format
		string userSessionsJson = UserOptionsManager.sharedManager.customSessions;

		// if we actually have some user data to load
		if ( userSessionsJson.Length > 0 && userSessionsJson != "\"\"" && userSessionsJson != "\"[]\"") {
			// deserialize
			System.Array sessions = JsonReader.Deserialize<System.Array>(userSessionsJson);
			
			// Reached when the stored string is non-empty and is neither a JSON-encoded empty
			// string nor a JSON-encoded "[]" string. Each element must be an object with name,
			// scratch_name and an exercises array.
			for ( int i=0 ; i<sessions.Length ; i++ ) {
				WorkoutSession newSession = new WorkoutSession();
				Dictionary<string, object> session = sessions.GetValue(i) as Dictionary<string, object>;
				
				newSession.name 		= (string) session["name"];
				newSession.scratchName	= (string) session["scratch_name"];
				
				System.Array exercises	= (System.Array) session["exercises"];
				
				// add exercises for this session
				for ( int j=0 ; j<exercises.Length ; j++ ) {
					WorkoutExercise loadedExercise	= new WorkoutExercise();
					// Exercises are named by their 1-based position, so the first becomes "Pattern
					// 1".
					loadedExercise.name 			= string.Concat("Pattern ", j+1);
					loadedExercise.selectedDuration = 1.0f;
					loadedExercise.pauseDuration	= 0.0f;
					
					Dictionary<string, object> tmpExercise = exercises.GetValue(j) as Dictionary<string, object>;
					
					// add different steps depending upon data
					if ( tmpExercise.ContainsKey("inhale") ) {
						// Steps get a placeholder duration of 1.0 and the stored ratio, and the
						// loop below replaces the duration. Their order is fixed as inhale, inhale
						// retain, exhale, exhale retain.
						loadedExercise.steps.Add( new InhaleActivity("inhale", 1.0f, (int) tmpExercise["inhale"]));
					}
					if ( tmpExercise.ContainsKey("inhaleretain") ) {
						loadedExercise.steps.Add( new InhaleRetainActivity("inhale retain", 1.0f, (int) tmpExercise["inhaleretain"]));
					}
					if ( tmpExercise.ContainsKey("exhale") ) {
						loadedExercise.steps.Add( new ExhaleActivity("exhale", 1.0f, (int) tmpExercise["exhale"]));
					}
					if ( tmpExercise.ContainsKey("exhaleretain") ) {
						loadedExercise.steps.Add( new ExhaleRetainActivity("exhale retain", 1.0f, (int) tmpExercise["exhaleretain"]));
					}
					if ( tmpExercise.ContainsKey("selectedduration") ) {
						// Stored as whole numbers, so these come back as ints widened to float.
						loadedExercise.selectedDuration  = (int)tmpExercise["selectedduration"];
					}
					if ( tmpExercise.ContainsKey("pauseduration") ) {
						loadedExercise.pauseDuration	= (int)tmpExercise["pauseduration"];
					}
					
					// overset our loaded values by setting seconds ratio to 1.25s
					for (int k=0; k < loadedExercise.steps.Count; k++ ) {
						// Example: ratio 2 becomes 2.5 seconds and ratio 4 becomes 5.
						loadedExercise.steps[k].duration = loadedExercise.steps[k].ratio * 1.25f;
					}

					
					// Repetitions are not stored; getLastPerformedSession recomputes them from
					// selectedDuration for the chosen custom session.
					loadedExercise.repetitions = 1;
					
					newSession.exercises.Add( loadedExercise );
				}
				
				// add session to sessions
				this.customSessions_.Add( newSession );
				
			}
		}
	}
	
	// load stock workout session library
	private void initStockSessions () {
	
		// Stock lists are recreated on each init, so a reload after logout does not duplicate
		// them.
		this.stockBeginnerSessions_		= new List<WorkoutSession>();
		this.stockIntermediateSessions_ = new List<WorkoutSession>();
		this.stockAdvancedSessions_		= new List<WorkoutSession>();
		
		// Course lists are made only when missing, so courses loaded from the server before init
		// are kept.
		if ( this.symptomSessions_ == null ) {
			this.symptomSessions_   = new List<WorkoutSession>();
			this.symptomBackEnd_	= new List<Dictionary<string, WorkoutSession>>();
		}
		
		// hashtable initialization serves to construct a viable session
		
		// beginner
		this.stockBeginnerSessions_.Add( this.sessionWithHash( iTween.Hash( "stock", true, 
		 														   "stock-id", 1,
						 								           "name", "1 : 2",
						 								           "inhale", 1,
						 								           "exhale", 2)));
		this.stockBeginnerSessions_.Add(this.sessionWithHash(iTween.Hash("stock", true, 
		 														   "stock-id", 2,
						 								           "name", "1 : 1 : 2",
						 								           "inhale", 1,
						 										   "inhaleretain", 1,
						 								           "exhale", 2)));
		
		// intermediate
		this.stockIntermediateSessions_.Add( this.sessionWithHash( iTween.Hash( "stock", true, 
		 														   "stock-id", 10,
						 								           "name", "1 : 2 : 2",
						 								           "inhale", 1,
						 										   "inhaleretain", 2,
						 								           "exhale", 2)));
		
		this.stockIntermediateSessions_.Add( this.sessionWithHash( iTween.Hash( "stock", true, 
		 														   "stock-id", 11,
						 								           "name", "1 : 3 : 2",
						 								           "inhale", 1,
						 										   "inhaleretain", 3,
						 								           "exhale", 2)));
		
		this.stockIntermediateSessions_.Add( this.sessionWithHash( iTween.Hash( "stock", true, 
		 														   "stock-id", 12,
						 								           "name", "1 : 4 : 2",
						 								           "inhale", 1,
						 										   "inhaleretain", 4,
						 								           "exhale", 2)));
		
		// advanced
		this.stockAdvancedSessions_.Add( this.sessionWithHash( iTween.Hash( "stock", true, 
		 														   "stock-id", 20,
						 								           "name", "1 : 3 : 2 : 1",
						 								           "inhale", 1,
						 										   "inhaleretain", 3,
						 								           "exhale", 2,
						 										   "exhaleretain", 1)));
		
		this.stockAdvancedSessions_.Add( this.sessionWithHash( iTween.Hash( "stock", true, 
		 														   "stock-id", 21,
						 								           "name", "1 : 4 : 2 : 1",
						 								           "inhale", 1,
						 										   "inhaleretain", 4,
						 								           "exhale", 2,
						 										   "exhaleretain", 1)));

		
		// create symptom sessions based off of user options
		string selectedLevel = string.Empty;
		// 0, 1 and 2 select beginner, intermediate and advanced; any other value leaves the key
		// empty, and the dictionary lookup below throws for any stored course.
		switch (UserOptionsManager.sharedManager.workoutTiming_course) {
		case (0):
			selectedLevel = "beginner";
			break;
		case (1):
			selectedLevel = "intermediate";
			break;
		case (2):
			selectedLevel = "advanced";
			break;
		}
		// Appends one variant per course in symptomBackEnd_ order, keeping symptomSessions_[i]
		// paired with symptomBackEnd_[i]; clearForLogout empties both so they restart aligned.
		for ( int i=0;i<this.symptomBackEnd_.Count;i++ ) {
			this.symptomSessions_.Add(this.symptomBackEnd_[i][selectedLevel]);
		}
		
	}
	
	// get back list of beginner sessions
	public List<WorkoutSession> stockBeginnerSessions() {
		// Each accessor loads on first use and returns the library's own list, so changes made by
		// callers affect the library directly.
		if ( ! this.initialized_ ) {
			this.init();
		}
		return this.stockBeginnerSessions_;
	}
	
	// get back list of intermediate sessions
	public List<WorkoutSession> stockIntermediateSessions() {
		if ( ! this.initialized_ ) {
			this.init();
		}
		return this.stockIntermediateSessions_;
	}
	
	// get back list of advanced sessions
	public List<WorkoutSession> stockAdvancedSessions() {
		if ( ! this.initialized_ ) {
			this.init();
		}
		return this.stockAdvancedSessions_;
	}
	
	// get all user-generated custom sessions
	public List<WorkoutSession> customSessions() {
		if ( ! this.initialized_ ) {
			this.init();
		}
		return this.customSessions_;
	}
	
	// get all cource sessions
	public List<WorkoutSession> symptomSessions() {
		if ( ! this.initialized_ ) {
			this.init();
		}
		return this.symptomSessions_;
	}
	

	/// retrieve a stock session by sessionName
	public WorkoutSession stockSessionByName ( string name ) {

		return null;
		
	}
	
	public void updateSessionFromNameAndDifficulty( string difficulty ) {
		
		// difficulty must be beginner, intermediate or advanced. The course at index i is swapped
		// for that variant of stored course i, so symptomSessions_ needs an entry for every stored
		// course.
		for ( int i=0;i<this.symptomBackEnd_.Count;i++ ) {
			this.symptomSessions_[i] = this.symptomBackEnd_[i][difficulty];
		}
		
	}
	
	public void clearForLogout() {
		// Clears the lists in place rather than replacing them, so references handed out by the
		// accessors now see them empty. All three must exist, which requires init to have run.
		this.symptomBackEnd_.Clear();
		this.symptomSessions_.Clear();
		this.customSessions_.Clear();
		
		// serverFirstLoad makes the next server load start fresh lists, and a false initialized_
		// makes the next accessor reload custom and stock sessions from the stored options.
		this.serverFirstLoad = true;
		this.initialized_	 = false;
	}
}
