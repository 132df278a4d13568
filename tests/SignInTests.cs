// Level 0: the sign-in panel, the daily image, session sign-in, the splash and the blog feed.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class SignInTests
{
	/// <summary>
	/// Reads the object's own flag (activeSelf), so a child counts as active even while its parent
	/// is hidden.
	/// </summary>
	static bool Active(string path) { return Harness.Find(path).activeSelf; }

	/// <summary>
	/// The lookup needs a stored login, so callers use it only after login_info has become
	/// non-empty.
	/// </summary>
	static string Session() { return JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(PlayerPrefs.GetString("login_info"))["session_id"].ToString(); }

	/// <summary>
	/// The splash checks poll this until it is no longer null.
	/// </summary>
	static Texture Shown(string path) { return Harness.Find(path).renderer.material.mainTexture; }

	[Fact]
	public void PanelShowsServerErrorThenSignsIn()
	{
		Harness.Load(0);
		Assert.Equal("Email", Harness.Text("loginPanel/userNameText"));
		Assert.Equal("Password", Harness.Text("loginPanel/passwordText"));
		Assert.Equal("Submit", Harness.Text("loginPanel/submitText"));
		Assert.True(Active("loginPanel/userNameField") && !Active("loginPanel/errorText"));
		// Each newline starts a new harness command. The next check shows that the doubled space
		// before the address does not reach the field.
		Harness.Run("type loginPanel/userNameField  Maya.Lind@Lakeside.Example \ntype loginPanel/passwordField exhale4");
		Assert.Equal("Maya.Lind@Lakeside.Example", Harness.Find("loginPanel/userNameField").GetComponent<UITextField>().Text);
		// Seven stars for the seven letters of exhale4: the field masks what is typed.
		Assert.Equal("*******", Harness.Find("loginPanel/passwordField").GetComponent<UITextField>().Text);
		Harness.Run("send loginPanel loginWasPressed");
		// The server's reply comes later, so the check polls until the error label appears.
		Assert.True(Harness.Until(() => Active("loginPanel/errorText")));
		Assert.Equal("Username or password is incorrect.", Harness.Text("loginPanel/errorText"));
		Assert.False(Active("loginPanel/userNameField"));
		// Worked timing: 2 s after the error the fields are still hidden, and at 2 + 0.6 = 2.6 s,
		// past 2.5 s, they are back.
		Harness.Run("wait 2");
		Assert.False(Active("loginPanel/userNameField"));
		Harness.Run("wait 0.6"); // the fields come back after 2.5 s
		Assert.True(Active("loginPanel/userNameField") && !Active("loginPanel/errorText"));
		// A refused password stores no login.
		Assert.Equal("", PlayerPrefs.GetString("login_info"));

		// The right password (the stars hide it; the real one is sent).
		Harness.Run("type loginPanel/passwordField exhale42\nsend loginPanel loginWasPressed");
		Assert.True(Harness.Until(() => Active("loginPanel/errorText")));
		Assert.Equal("Your subscription time has run out.", Harness.Text("loginPanel/errorText"));
		// An expired subscription still counts as a sign-in: the login and the typed password are
		// stored even though the error shows.
		Assert.Contains(Harness.Email, PlayerPrefs.GetString("login_info"));
		Assert.Equal("exhale42", PlayerPrefs.GetString("password"));

		// A password with a quote, a backslash and a letter outside ASCII reaches the server as typed.
		Harness.Load(0);
		// Getting the expiry message rather than the wrong-password one shows that the server
		// matched these credentials.
		Harness.Run("type loginPanel/userNameField " + Harness.QuoteEmail + "\ntype loginPanel/passwordField " + Harness.QuotePassword + "\nsend loginPanel loginWasPressed");
		Assert.True(Harness.Until(() => Active("loginPanel/errorText")));
		Assert.Equal("Your subscription time has run out.", Harness.Text("loginPanel/errorText"));
	}

	[Fact]
	public void AccountWithoutAppIsRefused()
	{
		Harness.Load(0);
		Harness.Run("type loginPanel/userNameField " + Harness.NoAppEmail + "\ntype loginPanel/passwordField " + Harness.NoAppPassword + "\nsend loginPanel loginWasPressed");
		Assert.True(Harness.Until(() => Active("loginPanel/errorText")));
		// An account without this app gets its own message, and no login is stored.
		Assert.Equal("You don't have a proper subscription.", Harness.Text("loginPanel/errorText"));
		Assert.Equal("", PlayerPrefs.GetString("login_info"));
	}

	[Fact]
	public void StartAgainShowsDailyImageThenSignsIn()
	{
		Harness.Load(0);
		// Calls login directly rather than going through the fields, to leave a stored login
		// behind for the restart.
		Harness.Find("loginPanel").GetComponent<LoginPanelController>().login(Harness.Email, Harness.Password);
		Assert.True(Harness.Until(() => PlayerPrefs.GetString("login_info") != ""));
		// The first session id, kept to prove that the restart signs in again.
		string first = Session();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR"); // the image's date is stored under one locale
			// Restarting with the stored login in place: the daily image is shown first, and the
			// sign-in waits until it is closed.
			Harness.Load(0, true);
			Assert.True(Harness.Until(() => Active("remoteMessaging"), 3));
			// The served image is 64 by 32 pixels.
			Texture ad = Shown("remoteMessaging");
			Assert.Equal(64, ad.width);
			Assert.Equal(32, ad.height);
			Harness.Run("send remoteMessaging OnMouseDown");
			// Tapping the image opens its target address with the organisation's name
			// percent-encoded, its space becoming %20.
			Assert.Contains("[open-url] http://ads.example/mobile/ads/target.php?app=universal-breathing&device=pc&type=org&org=Lakeside%20Clinic", Harness.output.ToString());
			// Closing the image hides it and lets the stored sign-in go on.
			Harness.Run("send splash closeAddTapped");
			Assert.False(Active("remoteMessaging"));
			Assert.True(Harness.Until(() => Active("loginPanel/errorText")));
			Assert.Equal("Your subscription time has run out.", Harness.Text("loginPanel/errorText"));
			Assert.NotEqual(first, Session()); // a new sign-in with the stored email and password

			// Within a day no image, under another locale too: the stored login signs in at once.
			string second = Session();
			// A locale other than the one the image date was stored under.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			Harness.Load(0, true);
			Assert.True(Harness.Until(() => Session() != second));
			Assert.False(Active("remoteMessaging"));
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void SessionIdInPageAddressSignsIn()
	{
		Harness.Load(0);
		// The request body is built by hand from the harness credentials.
		string body = "{\"email\":\"" + Harness.Email + "\", \"password\":\"" + Harness.Password + "\"}";
		string sid;
		using (HttpClient http = new HttpClient())
		{
			// Signs in straight against the test server, blocking on each task, to get a live
			// session id for the page address.
			string text = http.PostAsync(Harness.Server() + "/api/login", new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
			sid = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(text)["session_id"].ToString();
		}
		// getSessionInfo takes the session_id parameter from this page address.
		Application.srcValue = "http://host/page?session_id=" + sid;
		Harness.Run("send loginPanel getSessionInfo");
		Assert.True(Harness.Until(() => PlayerPrefs.GetString("login_info") != ""));
		// The stored login carries exactly the session from the address.
		Assert.Equal(sid, Session());

		// A dead session: the server's error, nothing stored.
		Harness.Load(0);
		// An id the server does not know.
		Application.srcValue = "http://host/page?session_id=dead";
		Harness.Run("send loginPanel getSessionInfo");
		Assert.True(Harness.Until(() => Active("loginPanel/errorText")));
		Assert.Equal("Your session has expired. Please log in again.", Harness.Text("loginPanel/errorText"));
		Assert.Equal("", PlayerPrefs.GetString("login_info"));
	}

	[Fact]
	public void SplashFromServerIsCachedAndOpensApp()
	{
		Harness.Load(0);
		// Where the downloaded splash is expected to be saved.
		string cache = Application.persistentDataPath + "/cache/splashTexture.png";
		Harness.Run("send loginPanel getAndApplyTextureFromServer http://images.wellness.example/images/splash.png");
		// The download is asynchronous, so the background texture is polled; the server's image is
		// 128 pixels wide.
		Assert.True(Harness.Until(() => Shown("loginPanel/background") != null));
		Assert.Equal(128, Shown("loginPanel/background").width);
		// Once the splash is applied, the hider is off and the Application object appears.
		Assert.False(Active("hider"));
		Assert.True(Harness.Until(() => Harness.Find("Application") != null));
		Assert.True(File.Exists(cache));

		// From the cache, once a splash date is stored for the user.
		Harness.Load(0, true);
		// The splash date key is the stored email with the splash name appended.
		PlayerPrefs.SetString(PlayerPrefs.GetString("email") + "last_updated_splashpranayama", "2020-01-15 10:00:00");
		Harness.Run("send loginPanel getAndApplyTextureFromCache File://" + cache);
		Assert.True(Harness.Until(() => Shown("loginPanel/background") != null));
		Assert.Equal(64, Shown("loginPanel/background").height);
		Assert.True(Harness.Until(() => Harness.Find("Application") != null));
	}

	[Fact]
	public void HelpAndSplashOpenAddresses()
	{
		Harness.Load(0);
		// Two commands: the help button and a tap on the splash, each of which opens an address.
		Harness.Run("send loginPanel loginHelpButtonPressed\nsend splash didSelectSplash");
		Assert.Contains("[open-url] http://www.help.example/login_help/app", Harness.output.ToString());
		Assert.Contains("[open-url] http://Ez.com/mx7x", Harness.output.ToString());
	}

	[Fact]
	public void BlogFeedItemsAndErrors()
	{
		Harness.Load(0);
		// The feed utility runs on its own object.
		InteractiveRSSUtility rss = new GameObject("rss").AddComponent<InteractiveRSSUtility>();
		List<Dictionary<string, string>> items = null, two = null;
		string missing = null, notFeed = null;
		// All four requests run at once, and each callback fills one local; the check below waits
		// for all four. Worked: a count of 0 returns every item (3 here), and a count of 2 returns
		// two.
		rss.getRSSUpdates("http://www.breathworks.example/blog?format=feed&type=rss", 0, f => items = f, e => missing = "unexpected " + e);
		rss.getRSSUpdates("http://www.breathworks.example/blog?format=feed&type=rss", 2, f => two = f, e => { });
		rss.getRSSUpdates("http://www.breathworks.example/nofeed", 0, f => { }, e => missing = e);
		// An image address answers, but not with a feed, so the error says so.
		rss.getRSSUpdates("http://www.seltadex.example/mobile/ads/image.php", 0, f => { }, e => notFeed = e);
		Assert.True(Harness.Until(() => items != null && two != null && missing != null && notFeed != null));
		Assert.Equal(3, items.Count);
		Assert.Equal("Why the long exhale calms you down", items[0]["title"]);
		Assert.Equal("http://blog.example/2026/09/breath-retention", items[2]["link"]);
		Assert.Equal(2, two.Count);
		Assert.DoesNotContain("unexpected", missing);
		Assert.StartsWith("not an RSS feed", notFeed);
	}
}
