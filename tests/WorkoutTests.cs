// Level 1: workouts, surveys, start, indicators, carousel, dial.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Harness;

public class WorkoutTests
{
	/// <summary>
	/// Default preferences. Tests make variants by string Replace on its fields and restore it in
	/// finally blocks, because the server keeps them between tests.
	/// </summary>
	const string Prefs = "{ \"opacity_focus\":\"anatomical\", \"opacity\":1, \"custom_courses\":\"\", \"music_style\":\"Classical\", \"bg_vol\":1, \"fg_vol\":1, \"language\":\"english\"}";
	/// <summary>
	/// Prefix for a message to the Application object; the method name follows.
	/// </summary>
	const string A = "send Application ";
	/// <summary>
	/// Picks the third answer and submits. Submitting without an answer leaves the panel open, as
	/// the begin test checks.
	/// </summary>
	const string Survey = "send Notifications/surveyPanel radioButtonThreeWasPressed\nsend Notifications/surveyPanel didSelectSubmitSurvey";

	/// <summary>
	/// Logs each workout message with its name, its arrival time and a value. The methods are
	/// private and are reached only by name through messages.
	/// </summary>
	class Recorder : MonoBehaviour
	{
		public List<(string n, float t, float v)> got = new();
		void Add(string n, float v = 0) { got.Add((n, Time.time, v)); }
		void workoutDidBegin(Workout w) { Add("begin"); }
		void workoutExerciseDidBegin(WorkoutExercise e) { Add("exBegin"); }
		void workoutExerciseRepetitionDidChange(int r) { Add("rep" + r); }
		void inhaleStepDidBegin(InhaleActivity s) { Add("in"); }
		void inhaleStepDidEnd(InhaleActivity s) { Add("/in"); }
		void exhaleStepDidBegin(ExhaleActivity s) { Add("ex"); }
		void exhaleStepDidEnd(ExhaleActivity s) { Add("/ex"); }
		void pauseBetweenExerciseDidProgress(float left) { Add("pause", left); }
		/// <summary>
		/// A report with percentExerciseComplete at 1 marks the end of a cycle; both kinds log the
		/// elapsed time.
		/// </summary>
		void workoutDidProgress(ActivityProgressNotificationData d) { Add(d.percentExerciseComplete == 1f ? "cycle" : "progress", d.elapsedTime); }
		void workoutExerciseDidEnd(WorkoutExercise e) { Add("exEnd"); }
		void workoutDidEnd(Workout w) { Add("end"); }
		void workoutDidComplete(Workout w) { Add("complete"); }
	}

	// Signs in, stores these prefs on the server, starts the app.
	static void Start(string prefs = Prefs) { StartApp(() => SetPrefs(prefs)); }

	// events sent: the app empties its cache
	static void Sent() { Assert.True(Until(() => PlayerPrefs.GetString(Email + "_event_cache", "") == "", 60)); }

	/// <summary>
	/// The prefs JSON travels as a single string value, so its quotes are escaped once here.
	/// </summary>
	static void SetPrefs(string prefs) { Api("set_preferences", ", \"prefs\":\"" + prefs.Replace("\"", "\\\"") + "\""); }

	// today's events of that name, as the server logged them
	static List<Dictionary<string, object>> Events(string name)
	{
		// A custom format without leading zeros; the window runs from 00:00 to 23:59 of that day.
		string d = DateTime.Now.ToString("yyyy-M-d");
		// The log's events arrive as an object array of dictionaries.
		object[] events = (object[])Api("get_log", ", \"start\":\"" + d + " 00:00\", \"end\":\"" + d + " 23:59\"")["events"];
		return events.Cast<Dictionary<string, object>>().Where(e => e["name"].ToString() == name).ToList();
	}
	static int Count(string name) { return Events(name).Count; }

	static bool On(string button) { return F(button).GetComponent<UIButton>().controlIsEnabled; }
	static GameObject F(string p) { return Find("Notifications/" + p); }
	static string T(string p) { return Text("Notifications/" + p); }
	static string Out() { return output.ToString(); }
	/// <summary>
	/// The text of processingState, such as idle or inprocess.
	/// </summary>
	static string State() { return Find("Application").GetComponent<WorkoutProcessor>().processingState.ToString(); }
	static void At(string path, float x, float y)
	{
		Vector3 p = F(path).transform.position;
		// Compares to two decimal places.
		Assert.Equal(x, p.x, 2);
		Assert.Equal(y, p.y, 2);
	}

	[Fact]
	public void ProcessorSendsStepsPauseAndEndInOrderAndOnTime()
	{
		Start();
		Recorder rec = Levels.Obj("recorder", Find("Notifications"), typeof(Recorder)).GetComponent<Recorder>();
		// Going by the times asserted below, exercise a runs twice with a 1 s inhale, a 2 s exhale
		// and a 1.5 s pause after it, and b runs once at 1 s each: 2 × 3 + 1.5 + 2 = 9.5 s.
		WorkoutSession s = new WorkoutSession { name = "Two", scratchName = "Two" };
		WorkoutExercise a = new WorkoutExercise { repetitions = 2, pauseDuration = 1.5f }, b = new WorkoutExercise { repetitions = 1 };
		a.steps.Add(new InhaleActivity("in", 1, 1)); a.steps.Add(new ExhaleActivity("ex", 2, 1));
		b.steps.Add(new InhaleActivity("in", 1, 1)); b.steps.Add(new ExhaleActivity("ex", 1, 1));
		s.exercises.Add(a); s.exercises.Add(b);
		var app = Find("Application").GetComponent<ApplicationController>();
		app.activeSession = s;
		// wait 13 covers the start delay of about 1.5 s after the survey plus the 9.5 s workout.
		Run(A + "beginButtonWasSelected\n" + Survey + "\nwait 13");

		var got = rec.got;
		// Collapses runs of the same name, so the many progress and pause reports each count once.
		string seq = string.Join(" ", got.Select(g => g.n).Where((n, i) => i == 0 || n != got[i - 1].n));
		Assert.Equal("begin exBegin rep1 in progress /in ex progress /ex cycle rep2 in progress /in ex progress /ex cycle exEnd pause "
			+ "exBegin rep1 in progress /in ex progress /ex cycle exEnd end complete", seq);
		float t0 = got[0].t;
		// Times from begin: inhale 0, exhale 1, inhale 3, exhale 4, the pause from 6 to 7.5,
		// inhale 7.5, exhale 8.5 and end 9.5, each within 0.05 s.
		Assert.Equal(new[] { 0f, 1, 3, 4, 7.5f, 8.5f, 9.5f }, got.Where(g => g.n is "in" or "ex" or "end").Select(g => g.t - t0),
			(x, y) => Math.Abs(x - y) < 0.05f); // inhale, exhale, end
		// the pause counts down from 1.5 s; the last progress reports the whole workout's length
		float[] left = got.Where(g => g.n == "pause").Select(g => g.v).ToArray();
		// The reported time left never rises and stays between 0 and 1.5 s.
		Assert.True(left.First() <= 1.5f && left.Last() >= 0 && left.SequenceEqual(left.OrderByDescending(v => v)));
		// That is 9.5 s for this workout, to two decimal places.
		Assert.Equal(app.activeWorkout.duration(), got.Last(g => g.n == "cycle").v, 2);
	}

	[Fact]
	public void BeginAsksSurveyRunsWorkoutThenPostSurveyLogsIt()
	{
		Start();
		// Counted first, so that the later check needs exactly one more.
		int ended = Count("workoutDidEnd");
		Run(A + "beginButtonWasSelected\nsend Notifications/surveyPanel didSelectSubmitSurvey");
		Assert.True(F("surveyPanel").activeSelf); // submit without an answer does nothing
		Assert.Equal("How calm do you feel right now?", T("surveyPanel/questionText"));
		// After 1.4 s the panel still shows Starting... and the processor is idle, but by 1.6 s
		// the workout runs, so the start delay falls in between.
		Run(Survey + "\nwait 1.4");
		Assert.Equal("Starting...", T("surveyPanel/submitText"));
		Assert.Equal("idle", State());
		Run("wait 0.2");
		Assert.Equal("inprocess", State());
		Assert.False(F("surveyPanel").activeSelf);
		Run("wait 2"); // Stress: inhale 5 s, exhale 7.5 s, 5 times: 62.5 s
		Assert.Equal("Inhale", T("phaseLabel"));
		// About two seconds in, roughly 60.5 of the 62.5 s remain, shown as 1:01.
		Assert.Equal("1:01", T("workoutDuration"));
		// The range brackets 1 − 2/12.5 = 0.84, the share of the first 12.5 s breath cycle still
		// to run.
		Assert.InRange(F("dialIndicator/dialContent").renderer.material.floats["_Progress"], 0.82f, 0.86f);
		Assert.Contains("[audio] play Classical/inhale", Out());
		// Counted from the survey, 1.6 + 2 + 61 = 64.6 s, which is past the 62.5 s workout plus
		// its start delay.
		Run("wait 61");
		Assert.Contains("[audio] play endOfExerciseClip", Out()); // the chime after the exercise
		Assert.Contains("[audio] play endOfWorkoutClip", Out());
		Assert.True(F("surveyPanel").activeSelf); // the post-workout survey
		// The local workout log holds the session name and whole seconds: 62 for the 62.5 s
		// workout.
		string log = PlayerPrefs.GetString("workout_log", "");
		Assert.Contains("\"session\":\"Stress\"", log);
		Assert.Contains("\"seconds\":62", log);
		Run(Survey);
		Assert.False(F("surveyPanel").activeSelf);
		Sent();
		Assert.Equal(ended + 1, Count("workoutDidEnd"));
		Assert.StartsWith("{ \"prefs\":{ \"opacity_focus\"", Events("workoutDidEnd").Last()["data"].ToString()); // escaped once, as JSON
	}

	[Fact]
	public void PauseResumeStopSetTheButtonsAndStopAsksNoSurvey()
	{
		Start();
		// Before any workout, none of the three control buttons is enabled.
		Assert.False(On("pauseButton") || On("resumeButton") || On("stopButton"));
		Run(A + "beginButtonWasSelected\n" + Survey + "\nwait 3");
		Assert.True(On("pauseButton") && On("stopButton") && !On("resumeButton") && !On("beginButton"));
		Run(A + "pauseButtonWasSelected");
		// The remaining time shown at the moment of the pause.
		string left = T("workoutDuration");
		Run("wait 30"); // past the background loop's end
		Assert.True(!On("pauseButton") && On("resumeButton") && On("stopButton"));
		Assert.Equal("Paused", T("phaseLabel"));
		Assert.Equal(left, T("workoutDuration")); // time stands still
		// The output length at resume, so that only text written after it is searched.
		int resumed = Out().Length;
		Run(A + "resumeButtonWasSelected\nwait 2");
		Assert.True(On("pauseButton") && !On("resumeButton") && On("stopButton"));
		Assert.Contains("[audio] play Classical/backgroundLoop", Out().Substring(resumed)); // the music comes back
		Assert.NotEqual(left, T("workoutDuration"));
		Run(A + "stopButtonWasSelected\nwait 2");
		// Stop returns to idle with only begin enabled, skips the post survey and reports the
		// manual stop.
		Assert.True(!On("pauseButton") && !On("resumeButton") && !On("stopButton") && On("beginButton"));
		Assert.Equal("idle", State());
		Assert.False(F("surveyPanel").activeSelf);
		Assert.Contains("workout-did-stop-manually", Out());
	}

	[Fact]
	public void PreSurveyIsAskedOnceAndSurveysOffStartAtOnce()
	{
		Start();
		Run(A + "beginButtonWasSelected");
		Assert.True(F("surveyPanel").activeSelf);
		Assert.Equal("idle", State());
		Run(A + "beginButtonWasSelected"); // already asked: starts
		Assert.Equal("inprocess", State());

		// A saved music style that no pack has plays and reports the first pack.
		try
		{
			Start(Prefs.Replace("Classical", "Jazz"));
			int ended = Count("workoutDidEnd");
			// loadSurveyAnswers -1 turns the surveys off, so begin starts at once without the
			// panel.
			Run(A + "loadSurveyAnswers -1\nsend Application beginButtonWasSelected");
			Assert.Equal("inprocess", State());
			Assert.False(F("surveyPanel").activeSelf);
			Assert.Contains("/workout-did-begin/Stress/Classical", Out());
			Assert.Contains("[audio] play Classical/backgroundLoop", Out());
			Run("send Notifications/menu didSelectMusic");
			Assert.Equal("Classical", T("menu/musicPanel/musicValue"));
			Assert.DoesNotContain("[exception]", Out());
			// 64 s outlasts the 62.5 s workout.
			Run("wait 64");
			Assert.Equal("idle", State());
			Assert.False(F("surveyPanel").activeSelf); // no post survey; its result is reported at once
			Sent();
			Assert.Equal(ended + 1, Count("workoutDidEnd"));
		}
		finally { SetPrefs(Prefs); }
	}

	[Fact]
	public void StartAppliesLoginPreferencesCoursesAndLastSession()
	{
		// Dial focus, Nature music and half opacity, so each check below can tell that these prefs
		// were applied.
		Start(Prefs.Replace("anatomical", "dial").Replace("Classical", "Nature").Replace("\"opacity\":1", "\"opacity\":0.5"));
		try
		{
			var app = Find("Application").GetComponent<ApplicationController>();
			Assert.Equal(Email, app.getEmail());
			Assert.Equal("Nature", UserOptionsManager.sharedManager.musicStyle);
			// The half opacity reaches the figure's material alpha.
			Assert.Equal(0.5f, F("anatomicalIndicator/inhale").renderer.material.color.a, 3);
			At("dialIndicator", 0, 0); // dial focus: dial centred
			// The indicator without focus sits at (-6, 3).
			At("anatomicalIndicator", -6, 3);
			Assert.Equal(new[] { "Stress", "Sleep" }, WorkoutSessionLibrary.sharedManager.symptomSessions().Select(s => s.name));
			Assert.Equal("Stress", T("workoutDescription"));
			// 62.5 s is shown as 1:02.
			Assert.Equal("1:02", T("workoutDescriptionDuration"));
			Assert.Contains("[analytics] page view /pranayama/" + app.guid + "/application/1.9/application-start", Out());
			Sent();
			int started = Count("appDidStart");
			PlayerPrefs.SetString("pref_last_modified", ""); // no local date: the start waits for the server's prefs
			Load(1, true); // a second start: no warning
			app = Find("Application").GetComponent<ApplicationController>();
			app.activeSession = new WorkoutSession(); // before the start has made a workout: kept unset
			Assert.True(Until(() => Out().Contains("application-start")));
			// The started workout still uses Stress, so the early assignment did not stick.
			Assert.Equal("Stress", app.activeWorkout.session.name);
			Sent();
			Assert.False(F("warningPopup").activeSelf);
			Assert.Equal(started + 1, Count("appDidStart"));
		}
		finally { SetPrefs(Prefs); }
	}

	[Fact]
	public void SwapAndOpacityMoveIndicatorsAndReachTheServer()
	{
		Start();
		try
		{
			// Reads back the prefs that the server now holds.
			Func<string> prefs = () => (string)Api("get_preferences")["prefs"];
			Run(A + "didSelectSwapIndicatorLeft\nwait 1.5"); // figure has focus: no swap
			At("anatomicalIndicator", 0, 0);
			Run(A + "didSelectSwapIndicatorRight\nwait 1.5");
			At("anatomicalIndicator", -6, 3);
			// The shadow sits 0.8 below the figure at the side (3 to 2.2) and at -2 when the
			// figure is centred.
			At("shadow", -6, 2.2f);
			At("dialIndicator", 0, 0);
			Assert.Contains("\"opacity_focus\":\"dial\"", prefs());
			Run(A + "didSelectSwapIndicatorLeft\nwait 1.5");
			At("anatomicalIndicator", 0, 0);
			At("shadow", 0, -2);
			At("dialIndicator", 6, 3);
			Assert.Contains("\"opacity_focus\":\"anatomical\"", prefs());

			string o = "\nwait 0.3\nsend Notifications/opacityControl didSelectOpacity"; // each press sends the prefs; spaced, they arrive in order
			// OnMouseUp on the figure opens the slider. The suffixes give didSelectOpacityDown,
			// Down and Up, so 1 − 0.1 − 0.1 + 0.1 = 0.9, consistent with steps of 0.1.
			Run("send Notifications/anatomicalIndicator OnMouseUp" + o + "Down" + o + "Down" + o + "Up\nwait 2");
			// Two seconds after the last press, the slider is still up.
			Assert.True(F("opacityControl").activeSelf);
			// The shadow and the figure take the same alpha.
			Assert.Equal(0.9f, F("shadow").renderer.material.color.a, 3);
			Assert.Equal(0.9f, F("anatomicalIndicator/exhale").renderer.material.color.a, 3);
			string sent = Regex.Match(prefs(), "\"opacity\":([0-9.]+)").Groups[1].Value;
			Assert.Equal(0.9, double.Parse(sent), 3);
			Run("wait 1"); // 3 s without a press hides the slider
			Assert.False(F("opacityControl").activeSelf);
		}
		finally { SetPrefs(Prefs); }
	}

	[Fact]
	public void CarouselTurnsOnStartAndEscapeQuits()
	{
		StartApp();
		Load(1, true);
		Run("wait 0.5"); // the third cue moves right to left
		// Mid-move, the cue lies within 5.9 of the centre and is not yet at either side.
		Assert.InRange(F("socialIndicator").transform.position.x, -5.9f, 5.9f);
		Run("wait 1");
		// After 1.5 s the cue has reached the left slot and the dial the right one.
		At("socialIndicator", -6, 3);
		At("dialIndicator", 6, 3);
		Run("key Escape");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void DialRendererFillsEachStepsSectorInItsSkinColour()
	{
		// No level is loaded; the skin and the dial are built directly.
		AppSkin skin = new GameObject("skin").AddComponent<AppSkin>();
		Color inhale = new Color(1, 0, 0, 1), retain = new Color(0, 1, 0, 1), exhale = new Color(0, 0, 1, 1);
		skin.dialInhaleColor = inhale; skin.dialInhaleRetainColor = retain; skin.dialExhaleColor = exhale;
		WorkoutExercise ex = new WorkoutExercise();
		ex.steps.Add(new InhaleActivity("in", 2, 1)); ex.steps.Add(new InhaleRetainActivity("hold", 3, 1)); ex.steps.Add(new ExhaleActivity("out", 5, 1));
		// The steps last 2, 3 and 5 s, 10 s in all, so the sectors are 2/10 × 360 = 72°, 3/10 ×
		// 360 = 108° and 180° wide.
		DialRenderer dial = new DialRenderer(64, false, 1) { skin = skin, exercise = ex };
		dial.render();
		// centre (32, 32), radius 20; clockwise from 12 o'clock: inhale 0-72°, retain 72-180°, exhale 180-360°
		Texture2D t = dial.texture;
		// (44, 48) lies 12 right of and 16 above the centre, 20 from it, at atan(12/16) ≈ 37°
		// clockwise, counting y upward.
		Assert.Equal(inhale, t.GetPixel(44, 48));  // 36°
		Assert.Equal(inhale, t.GetPixel(49, 42));  // 60°
		Assert.Equal(retain, t.GetPixel(52, 34));  // 84°
		Assert.Equal(exhale, t.GetPixel(12, 32));  // 270°
		// (1, 1) lies about 44 from the centre, well past the radius.
		Assert.Equal(0f, t.GetPixel(1, 1).a);      // outside the disc stays clear
	}
}
