// Level 1 menu, courses, custom sessions and the log panel.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CourseTests
{
	const string C = "Notifications/menu/coursesPanel";
	static ApplicationController App() { return Harness.Find("Application").GetComponent<ApplicationController>(); }
	static string Steps(WorkoutExercise e) { return string.Join(",", e.steps.Select(s => s.ratio + "/" + s.duration)); }

	[Fact]
	public void FeaturesBecomeCoursesPickedByOptions()
	{
		Harness.StartApp();
		WorkoutSessionLibrary lib = WorkoutSessionLibrary.sharedManager;
		Assert.Equal(new[] { "Stress", "Sleep" }, lib.symptomSessions().Select(s => s.name));
		// The menu opened while the preferences are still on their way (a server that never answers):
		// the stored login's courses join the library when the request fails.
		System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		silent.Start();
		string server = Harness.Server();
		PlayerPrefs.SetString("pref_last_modified", string.Empty);
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE", "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port);
		try
		{
			Harness.Load(1, true);
			Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1");
			silent.Stop();
			Assert.True(Harness.Until(() => Harness.output.ToString().Contains("application-start")));
		}
		finally { Environment.SetEnvironmentVariable("UNITY_WWW_BASE", server); }
		Assert.Equal(new[] { "Stress", "Sleep" }, lib.symptomSessions().Select(s => s.name));
		// The advanced Sleep course: 4:7:8 with 10 s pause for 4 reps, then 5:5:5:5.
		lib.updateSessionFromNameAndDifficulty("advanced");
		UserOptionsManager.sharedManager.workoutLevel = 1;
		UserOptionsManager.sharedManager.workoutPattern_course = 1;
		WorkoutSession s = lib.getLastPerformedSession();
		Assert.Equal("Sleep", s.name);
		Assert.Equal("Sleep", s.scratchName);
		Assert.Equal(2, s.exercises.Count);
		Assert.Equal("4/5,7/8.75,8/10", Steps(s.exercises[0]));
		Assert.Equal(4, s.exercises[0].repetitions);
		Assert.Equal(10f, s.exercises[0].pauseDuration);
		Assert.Equal("5/6.25,5/6.25,5/6.25,5/6.25", Steps(s.exercises[1]));
		// Beginner Stress: one 4:6 exercise.
		lib.updateSessionFromNameAndDifficulty("beginner");
		UserOptionsManager.sharedManager.workoutPattern_course = 0;
		s = lib.getLastPerformedSession();
		Assert.Equal("Stress", s.name);
		Assert.Equal("4/5,6/7.5", Steps(s.exercises.Single()));
		Assert.Equal(5, s.exercises[0].repetitions);
		// A course level whose pattern is past the courses takes the first course too.
		UserOptionsManager.sharedManager.workoutLevel = 0;
		UserOptionsManager.sharedManager.workoutPattern_course = 5;
		Assert.Equal("Stress", lib.getLastPerformedSession().name);
		// A custom level whose pattern is past every session falls back to the first course.
		UserOptionsManager.sharedManager.workoutLevel = 2;
		UserOptionsManager.sharedManager.workoutPattern_course = 99;
		Assert.Equal("Stress", lib.getLastPerformedSession().name);
		Assert.Equal(0, UserOptionsManager.sharedManager.workoutLevel);
		Assert.Equal(0, UserOptionsManager.sharedManager.workoutPattern_course);
		// A stored login with no pranayama app gives no features, so no courses, and no custom session:
		// the app starts with no session, and Begin does nothing.
		Harness.StartApp(() =>
		{
			Harness.Api("set_preferences", ", \"prefs\":\"{ \\\"custom_courses\\\":\\\"\\\"}\"");
			PlayerPrefs.SetString("login_info", PlayerPrefs.GetString("login_info").Replace("\"pranayama\"", "\"other\""));
		});
		Assert.Empty(lib.symptomSessions());
		Assert.Null(lib.getLastPerformedSession());
		Harness.Run("send Application loadSurveyAnswers -1\nsend Application beginButtonWasSelected\nwait 1");
		Assert.Equal(WorkoutProcessingState.idle, Harness.Find("Application").GetComponent<WorkoutProcessor>().processingState);
		// Offline, from that stored login alone, too.
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE", "http://127.0.0.1:9");
		try
		{
			Harness.Load(1, true);
			Assert.True(Harness.Until(() => Harness.output.ToString().Contains("application-start")));
		}
		finally { Environment.SetEnvironmentVariable("UNITY_WWW_BASE", server); }
	}

	[Fact]
	public void MenuCoursesChoiceBecomesActiveWorkout()
	{
		Harness.StartApp();
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1");
		Assert.True(Harness.Find("Notifications/menuBar/menuPanel").activeSelf);
		Assert.True(Harness.Find(C).activeSelf);
		// No sessions page, and no workouts in the sessions list: the taps change nothing.
		Harness.Run("send Notifications/menu didSelectSessions\nsend Notifications/sessionsPanel workoutDidSelectLeftButton\nsend Notifications/sessionsPanel workoutDidSelectRightButton");
		Assert.True(Harness.Find(C).activeSelf);
		Assert.Equal("My Daily Workout", Harness.Text("Notifications/sessionsPanel/workoutLabel"));
		Assert.DoesNotContain("[exception]", Harness.output.ToString());
		Assert.Equal("Stress", Harness.Text(C + "/levelSelector/levelLabel"));
		Harness.Run("send " + C + " didSelectLevelRight\nwait 0.1");
		Assert.Equal("Sleep", Harness.Text(C + "/levelSelector/levelLabel"));
		Assert.Equal(1, UserOptionsManager.sharedManager.workoutLevel);
		Harness.Run("send " + C + " didSelectRightDifficulty\nwait 0.1");
		Assert.Equal(App().activeLanguage.intermediate, Harness.Text(C + "/difficultySelector/difficultyLabel"));
		Assert.Equal(1, UserOptionsManager.sharedManager.workoutTiming_course);
		Assert.Equal("12", Harness.Text(C + "/stockExhaleCountLabel")); // exhale 4 times diff 3
		int d = UserOptionsManager.sharedManager.workoutDuration_course;
		Harness.Run("send " + C + " didSelectDurationRight\nwait 0.1");
		Assert.Equal((d + 1) % 9, UserOptionsManager.sharedManager.workoutDuration_course);
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1");
		Assert.False(Harness.Find("Notifications/menuBar/menuPanel").activeSelf);
		Assert.Equal("Sleep", App().activeWorkout.session.name);
		Assert.Equal(4, App().activeWorkout.session.exercises[0].steps.Count); // intermediate
		Assert.Equal("Sleep", Harness.Text("Notifications/workoutDescription"));
	}

	[Fact]
	public void CourseArrowBounds()
	{
		Harness.StartApp();
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1");
		UserOptionsManager o = UserOptionsManager.sharedManager;
		// Level wraps: left of the first course is the create entry, right of it the first course.
		Harness.Run("send " + C + " didSelectLevelLeft\nwait 0.1");
		Assert.Equal(2 + WorkoutSessionLibrary.sharedManager.customSessions().Count, o.workoutLevel);
		Assert.True(Harness.Find(C + "/createNewSessionViews").activeSelf);
		Harness.Run("send " + C + " didSelectLevelRight\nwait 0.1");
		Assert.Equal("Stress", Harness.Text(C + "/levelSelector/levelLabel"));
		// On a course the pie arrows step between the courses and stop at the last one.
		Harness.Run("send " + C + " didSelectPieRight\nwait 0.1\nsend " + C + " didSelectPieRight\nwait 0.1");
		Assert.Equal(1, o.workoutPattern_course);
		// Difficulty and duration wrap.
		Harness.Run("send " + C + " didSelectLeftDifficulty\nwait 0.1");
		Assert.Equal(2, o.workoutTiming_course);
		Harness.Run("send " + C + " didSelectRightDifficulty\nwait 0.1");
		Assert.Equal(0, o.workoutTiming_course);
		o.workoutDuration_course = 0;
		Harness.Run("send " + C + " didSelectDurationLeft\nwait 0.1");
		Assert.Equal(8, o.workoutDuration_course);
		// Custom counts: inhale stops at 1, minutes and pause wrap, a seventh pie is refused.
		Harness.Run("send " + C + " didSelectLevelLeft\ntype " + C + "/createNewSessionViews/whiteOutline/textField Bounds\nsend " + C + " didSelectCreateSession\nwait 0.1");
		WorkoutExercise e = WorkoutSessionLibrary.sharedManager.customSessions().Last().exercises[0];
		for (int i = 0; i < 3; i++) Harness.Run("send " + C + " didSelectCustomInhaleMinus\nsend " + C + " didSelectCustomExhaleRetainMinus");
		Harness.Run("send " + C + " didSelectCustomDurationLeft\nsend " + C + " didSelectCustomPauseLeft\nwait 0.1");
		Assert.Equal("1/1.25,3/3.75", Steps(e));
		Assert.Equal(30f, e.selectedDuration);
		Assert.Equal(120f, e.pauseDuration);
		Assert.Equal("30 minutes", Harness.Text(C + "/customCourseViews/customDurationLabel"));
		Harness.Run("send " + C + " didSelectPieLeft\nwait 0.1"); // stays on the first pie
		Assert.Equal("1", Harness.Text(C + "/customCourseViews/customInhaleCountLabel"));
		for (int i = 0; i < 8; i++) Harness.Run("send " + C + " didSelectPieRight");
		Assert.Equal(6, WorkoutSessionLibrary.sharedManager.customSessions().Last().exercises.Count);
	}

	[Fact]
	public void CustomSessionIsEditedSavedAndSent()
	{
		Harness.StartApp();
		string name = "Eve" + DateTime.Now.Ticks % 100000;
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1\nsend " + C + " didSelectLevelLeft\nwait 0.1\ntype " + C + "/createNewSessionViews/whiteOutline/textField " + name + "\nsend " + C + " didSelectCreateSession\nwait 0.1");
		Assert.Equal(name, Harness.Text(C + "/levelSelector/levelLabel"));
		Assert.True(Harness.Find(C + "/customCourseViews").activeSelf);
		string[] taps = { "CustomInhalePlus", "CustomInhalePlus", "CustomInhaleRetainPlus", "CustomDurationRight", "CustomPauseRight", "MiniPie2" };
		foreach (string t in taps) Harness.Run("send " + C + " didSelect" + t);
		Harness.Run("wait 0.1");
		WorkoutSession s = WorkoutSessionLibrary.sharedManager.customSessions().Single(x => x.name == name);
		Assert.Equal(2, s.exercises.Count); // the second mini pie adds a pie
		Assert.Equal("2", Harness.Text(C + "/customCourseViews/customInhaleCountLabel"));
		Harness.Run("send " + C + " didSelectClearCustomPie\nwait 0.1");
		Assert.Equal("4", Harness.Text(C + "/customCourseViews/customInhaleCountLabel"));
		Assert.Equal("1", Harness.Text(C + "/customCourseViews/customInhaleRetainCountLabel"));
		Assert.Equal("2 minutes", Harness.Text(C + "/customCourseViews/customDurationLabel"));
		Assert.Equal("5 sec", Harness.Text(C + "/customCourseViews/customPauseLabel"));
		// Closing the menu saves it, makes it the workout (2 min of 10 s cycles: 12 reps) and sends it.
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 2");
		Assert.Same(s, App().activeWorkout.session);
		Assert.Equal(12, s.exercises.Single().repetitions);
		Assert.Contains(name, UserOptionsManager.sharedManager.customSessions);
		Assert.Contains(name, (string)Harness.Api("get_preferences")["prefs"]);
		// A restart reads it back with steps of ratio times 1.25 s.
		Harness.Load(1, true);
		WorkoutExercise e = WorkoutSessionLibrary.sharedManager.customSessions().Single(x => x.name == name).exercises.Single();
		Assert.Equal("4/5,1/1.25,3/3.75", Steps(e));
		Assert.Equal(2f, e.selectedDuration);
		Assert.Equal(5f, e.pauseDuration);
	}

	const string L = "Notifications/menu/logPanel";
	// The grid cell of a day of the shown month: the month's first day sits under its weekday.
	static string Cell(string grid, DateTime d)
	{
		int i = (int)new DateTime(d.Year, d.Month, 1).DayOfWeek + d.Day - 1;
		return L + "/" + grid + "/" + i / 7 + i % 7;
	}
	static void Loaded() { Assert.True(Harness.Until(() => !Harness.Find(L + "/loadingSprite").activeSelf)); }
	static string Count() { string t = Harness.Text(Cell("pranayamaCounts", DateTime.Today)); return t == "" ? "0" : t; }

	[Fact]
	public void LogShowsMonthCountsErrorsAndResets()
	{
		Harness.StartApp();
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1\nsend Notifications/menu didSelectLog\nwait 1");
		Loaded();
		Assert.True(Harness.Find(L).activeSelf);
		DateTime t = DateTime.Today;
		Assert.Equal(t.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture), Harness.Text(L + "/monthLabel"));
		Assert.Equal(t.Day.ToString(), Harness.Text(Cell("DayNumbers", t)));
		int before = int.Parse(Count());
		// A finished workout's survey sends workoutDidEnd; the log counts it for today.
		Harness.Run("send Notifications/eventManager postWorkoutSurveyComplete 3");
		Assert.True(Harness.Until(() => PlayerPrefs.GetString(Harness.Email + "_event_cache", "") == "")); // sent
		Harness.Run("send " + L + " didSelectMonthRight\nwait 1");
		Loaded();
		Assert.Equal(t.AddMonths(1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture), Harness.Text(L + "/monthLabel"));
		Harness.Run("send " + L + " didSelectMonthLeft\nwait 1");
		Loaded();
		Assert.Equal((before + 1).ToString(), Count());
		Assert.False(Harness.Find(L + "/loadingSprite").activeSelf);
		// Server unreachable: the error text replaces the grid.
		string server = Harness.Server();
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE", "http://127.0.0.1:9");
		try { Harness.Run("send " + L + " didSelectMonthLeft\nwait 2"); }
		finally { Environment.SetEnvironmentVariable("UNITY_WWW_BASE", server); }
		Assert.True(Harness.Find(L + "/errorText").activeSelf);
		Assert.False(Harness.Find(L + "/DayNumbers").activeSelf);
		// With the server back, the next load shows the grid again.
		Harness.Run("send " + L + " didSelectMonthRight\nwait 1");
		Loaded();
		Assert.True(Harness.Find(L + "/DayNumbers").activeSelf && Harness.Find(L + "/pranayamaCounts").activeSelf);
		Assert.False(Harness.Find(L + "/errorText").activeSelf);
		Assert.Equal(t.Day.ToString(), Harness.Text(Cell("DayNumbers", t)));
		// Reset clears the local workout log.
		PlayerPrefs.SetString("workout_log", "[]");
		Harness.Run("send " + L + " didSelectReset");
		Assert.Equal("", PlayerPrefs.GetString("workout_log", "x"));
	}

	// The grid is blanked at a month change and filled when the server's log comes.
	static void Filled() { Assert.True(Harness.Until(() => Harness.Text(L + "/DayNumbers/00") != "")); }

	[Fact]
	public void LogGridPadsWithNeighbourMonths()
	{
		Harness.StartApp();
		Harness.Run("send Notifications/menuBar didSelectMenuTitle\nwait 1\nsend Notifications/menu didSelectLog\nwait 1");
		// Walk to March 2026: 31 days from a Sunday, so cells 00..42 are the month, 43..56 April 1..11.
		DateTime t = DateTime.Today;
		int months = (t.Year - 2026) * 12 + t.Month - 3;
		for (int i = 0; i < months; i++) Harness.Run("send " + L + " didSelectMonthLeft\nwait 0.5");
		Filled();
		Assert.Equal("March 2026", Harness.Text(L + "/monthLabel"));
		Assert.Equal("1", Harness.Text(L + "/DayNumbers/00"));
		Assert.Equal("31", Harness.Text(L + "/DayNumbers/42"));
		Assert.Equal("1", Harness.Text(L + "/DayNumbers/43"));
		Assert.Equal("11", Harness.Text(L + "/DayNumbers/56"));
		// February 2026: 28 days from a Sunday; the 14 trailing cells are March 1..14.
		Harness.Run("send " + L + " didSelectMonthLeft\nwait 0.5");
		Filled();
		Assert.Equal("28", Harness.Text(L + "/DayNumbers/36"));
		Assert.Equal("1", Harness.Text(L + "/DayNumbers/40"));
		Assert.Equal("14", Harness.Text(L + "/DayNumbers/56"));
		// May 2026 starts on a Friday: five leading cells from April 26..30.
		Harness.Run("send " + L + " didSelectMonthRight\nwait 0.5\nsend " + L + " didSelectMonthRight\nwait 0.5\nsend " + L + " didSelectMonthRight\nwait 0.5");
		Filled();
		Assert.Equal("May 2026", Harness.Text(L + "/monthLabel"));
		Assert.Equal("26", Harness.Text(L + "/DayNumbers/00"));
		Assert.Equal("30", Harness.Text(L + "/DayNumbers/04"));
		Assert.Equal("1", Harness.Text(L + "/DayNumbers/05"));
		Assert.Equal("31", Harness.Text(L + "/DayNumbers/50"));
		Assert.Equal("1", Harness.Text(L + "/DayNumbers/51"));
		Assert.Equal("6", Harness.Text(L + "/DayNumbers/56"));
	}
}
