// Level 1 settings (music, language, volumes), the preferences round trip with the server, the info
// pages and the account page. The server keeps preferences across tests: each test puts back what it read.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	const string M = "Notifications/menu/musicPanel", I = "Notifications/menu/infoPanel";

	static string Prefs() { return (string)Harness.Api("get_preferences")["prefs"]; }

	static void Put(string prefs) { Harness.Api("set_preferences", ", \"prefs\":" + JsonFx.Json.JsonWriter.Serialize(prefs)); }

	// One tap on the music panel, then time for its preferences to reach the server.
	static void Tap(string message) { Harness.Run("send " + M + " " + message + "\nwait 1"); }

	[Fact]
	public void MusicLanguageAndVolumesReachLabelsAudioWorkoutAndServer()
	{
		Harness.StartApp();
		string before = Prefs();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			Harness.Run("send Application didCloseWarningPopupMessage\nsend Application loadSurveyAnswers -1\nsend Application beginButtonWasSelected\nwait 1\nsend Notifications/menu didSelectMusic");
			ApplicationController app = Harness.Find("Application").GetComponent<ApplicationController>();
			WorkoutProcessor workout = app.GetComponent<WorkoutProcessor>();
			Assert.Equal(WorkoutProcessingState.inprocess, workout.processingState);
			// Two quick taps swap the loop twice; the step's cue plays on.
			Harness.Run("send " + M + " musicDidSelectLeftButton\nsend " + M + " musicDidSelectRightButton");
			Assert.Contains(Harness.Find("Notifications/audio").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name.StartsWith("Classical/inhale"));
			Harness.Run("wait 1");
			// Left from the first pack wraps to the last; its loop replaces the playing one.
			Tap("musicDidSelectLeftButton");
			Assert.Equal("Serenity", Harness.Text(M + "/musicValue"));
			Assert.Contains("[audio] play Serenity/backgroundLoop", Harness.output.ToString());
			Assert.Contains("\"music_style\":\"Serenity\"", Prefs());
			// Left from the first language wraps to the last; the labels follow and the workout stops.
			Tap("languageDidSelectLeftButton");
			Assert.Equal("russian", Harness.Text(M + "/languageValue"));
			Assert.Equal("Музыка", Harness.Text(M + "/musicText"));
			Assert.Equal(WorkoutProcessingState.idle, workout.processingState);
			Assert.Contains("workout-did-stop-manually", Harness.output.ToString());
			Assert.Contains("\"language\":\"russian\"", Prefs());
			Tap("languageDidSelectRightButton");
			Assert.Equal("english", Harness.Text(M + "/languageValue"));
			Assert.Equal("Music", Harness.Text(M + "/musicText"));
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a comma for the decimal point
			Tap("fgVolumeDidSelectLeft");
			Tap("bgVolumeDidSelectLeft");
			Assert.Equal(0.9f, Harness.Find(M + "/foregroundVol").GetComponent<UISlider>().Value, 3);
			Assert.Contains("\"bg_vol\":0.9, \"fg_vol\":0.9, \"language\":\"english\"", Prefs());
			// An unknown language name is ignored.
			Harness.Run("send Application languageDidChange klingon");
			Assert.Equal("english", UserOptionsManager.sharedManager.language);
		}
		finally { Put(before); System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void PreferencesAndCustomCoursesComeBackFromTheServer()
	{
		Harness.StartApp();
		string before = Prefs();
		try
		{
			Put("{ \"opacity_focus\":\"anatomical\", \"opacity\":1, \"custom_courses\":\"\", \"music_style\":\"Classical\", \"bg_vol\":1, \"fg_vol\":1, \"language\":\"english\"}");
			Harness.StartApp();
			// With no custom courses the client sends "custom_courses":"\"\"", which a start must read as none.
			Harness.Run("send Application musicStyleDidChange Nature\nwait 1");
			Assert.Contains("\"custom_courses\":\"\\\"\\\"\"", Prefs());
			Harness.StartApp(); // fresh data folder: everything below comes from the server
			Assert.Equal("Nature", UserOptionsManager.sharedManager.musicStyle);
			Assert.Empty(WorkoutSessionLibrary.sharedManager.customSessions());
			// A saved custom course is sent with the preferences and comes back into the library.
			WorkoutSessionLibrary.sharedManager.createNewSession("Evening");
			Harness.Run("wait 1");
			Assert.Equal(UserOptionsManager.sharedManager.customSessions, JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(Prefs())["custom_courses"]); // sent as JSON
			Harness.StartApp();
			Assert.Equal("Nature", UserOptionsManager.sharedManager.musicStyle);
			Assert.Contains("\"scratch_name\":\"Evening\"", UserOptionsManager.sharedManager.customSessions);
			Assert.Equal("Evening", WorkoutSessionLibrary.sharedManager.customSessions().Single().name);
		}
		finally { Put(before); }
	}

	[Fact]
	public void InfoPagesWrapScrollLoadTheBlogAndOpenLinks()
	{
		Harness.StartApp();
		LanguagePack english = Harness.Find("Application").GetComponent<ApplicationController>().activeLanguage;
		Harness.Run("send Notifications/menu didSelectInfo\nwait 0.5\nsend " + I + " didSelectPranayama");
		UIScrollList text = Harness.Find(I + "/pranayamaPanel/TextScroller").GetComponent<UIScrollList>();
		Assert.True(text.items.Count > 1);
		Assert.All(text.items, line => Assert.True(line.Text.Length <= english.infoViewFormatWidth));
		Assert.Equal(english.info_pranayama.Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(w => w != "<br>"),
			text.items.SelectMany(line => line.Text.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
		// The up arrow is dimmed at the top and lit once the text has scrolled.
		Material up = Harness.Find(I + "/pranayamaPanel/scrollUpButton").renderer.material;
		Assert.Equal(0.2f, up.color.a, 3);
		Harness.Run("send " + I + " didSelectScrollDown");
		Assert.Equal(0.07f, text.ScrollPosition, 3);
		Assert.Equal(0.6f, up.color.a, 3);
		Harness.Run("send " + I + " didSelectScrollUp");
		Assert.Equal(0f, text.ScrollPosition, 3);
		Harness.Run("send " + I + " didSelectCustom"); // no such page: the shown one stays
		Assert.True(Harness.Find(I + "/pranayamaPanel").activeSelf);
		// The blog list comes from the feed; an entry opens its link.
		Harness.Run("send " + I + " didSelectBlog");
		UIScrollList blog = Harness.Find(I + "/blogPanel/TextScroller").GetComponent<UIScrollList>();
		Assert.True(Harness.Until(() => blog.items.Count == 3));
		Assert.Equal(" Five minutes of even breathing before sleep", blog.items[1].Text);
		blog.items[1].Click();
		Harness.Run("send " + I + " sendEmailWasPressed\nsend " + I + " demoButtonWasSelected");
		string output = Harness.output.ToString();
		Assert.Contains("[open-url] http://blog.example/2026/10/even-breathing-sleep", output);
		Assert.Contains("[open-url] mailto:", output);
		Assert.Contains("[open-url] http://Ez.com/qf53", output);
		Assert.Equal("v: 1.9", Harness.Text(I + "/versionInfo"));
		Assert.Equal(english.demo, Harness.Text(I + "/demoText"));
		// A language change rebuilds the pages on the next visit, and the blog is fetched again.
		string before = Prefs();
		try
		{
			Harness.Run("send Application languageDidChange deutsch\nsend Notifications/menu didSelectMusic\nsend Notifications/menu didSelectInfo\nwait 0.5\nsend " + I + " didSelectBlog");
			Assert.True(Harness.Until(() => blog.items.Count == 3, 10));
		}
		finally { Put(before); }
	}

	[Fact]
	public void AccountShowsTheEmailAndLogoutReturnsToSignIn()
	{
		Harness.StartApp();
		Harness.Run("send Notifications/menu didSelectAccount");
		Assert.Equal(Harness.Email, Harness.Text("Notifications/menu/accountPanel/accountLine"));
		Assert.Equal("Log out", Harness.Text("Notifications/menu/accountPanel/logoutText"));
		string login = PlayerPrefs.GetString("login_info");
		Harness.Run("send Notifications/menu/accountPanel logoutWasPressed\nwait 1");
		Assert.Null(Harness.Find("Application"));
		Assert.True(Harness.Find("loginPanel").activeSelf);
		Assert.NotNull(Harness.Find("loginPanel").GetComponent<LoginPanelController>());
		Assert.Equal("", PlayerPrefs.GetString("login_info"));
		PlayerPrefs.SetString("login_info", login); // the server ended that session
		Assert.NotEqual("", Harness.Api("get_preferences")["error"]);
	}
}
