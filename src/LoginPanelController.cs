/*
 * Drives the login panel. It sets the text formatting mode and labels from the user's stored
 * language, masks password input while keeping the real characters in a private buffer, and sends
 * either typed credentials or a session_id from the page address to clientScript. clientScript
 * answers through loginFinished or problemWithLogin. Success also needs a stored subscription
 * expiry that has not passed; the panel then shows a splash texture, either downloaded and cached
 * under persistentDataPath or read from that cache, and hands control to the Bootstrap on the
 * "splash" object. Failures show an error and hide the panel's children, then restore them after
 * 2.5 seconds.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;

public class LoginPanelController : MonoBehaviour {
	
	
	// prefabs
	public GameObject userNameField;
	public GameObject passwordField;
	public GameObject background;
	public GameObject eventManager;
	public GameObject errorText;
	
	public SpriteText submitText;
	public SpriteText userNameText;
	public SpriteText passwordText;
	
	
	public ClientServerAPI clientScript;
	
	/// <summary>
	/// Shown in Awake and hidden as soon as any splash texture load finishes, whatever its result.
	/// </summary>
	public GameObject hider;
	
	/// <summary>
	/// Names from the login_info saved by an earlier session, read in Start; loginFinished compares
	/// them with the names stored after the new login to decide whether the cached splash must be
	/// replaced.
	/// </summary>
	private string oldFirstName;
	private string oldLastName;
	
	private LanguagePack activeLanguage;
	
	/// <summary>
	/// Real password text; the visible field holds one asterisk per character, so loginWasPressed
	/// reads this buffer instead of the field.
	/// </summary>
	private string truePassword_;
	
	/// <summary>
	/// Resolves the LanguagePack before Start runs, because Start reads its email, password and
	/// submit strings. Only the four listed languages get their own formatting mode; every other
	/// language uses "normal".
	/// </summary>
	void Awake() {
		activeLanguage = languageFromName(UserOptionsManager.sharedManager.language);
		if (activeLanguage.languageName == "chinese") {
			UISpriteTextFormatManager.updatedLanguage("chinese");
		} else if (activeLanguage.languageName == "japanese") {
			UISpriteTextFormatManager.updatedLanguage("japanese");
		} else if (activeLanguage.languageName == "korean") {
			UISpriteTextFormatManager.updatedLanguage("korean");
		} else if (activeLanguage.languageName == "russian") {
			UISpriteTextFormatManager.updatedLanguage("russian");
		} else {
			UISpriteTextFormatManager.updatedLanguage("normal");
		}
		hider.SetActive(true);
	}
	
	// Initializes the Panel: hides things, and focuses the user on the username field,
	//   and resets the errorText field.
	void Start() {
		removeAllChildren();
		errorText.SetActiveRecursively(false);
		truePassword_ = String.Empty;
		userNameField.GetComponent<UITextField>().controlIsEnabled = true;
		userNameField.GetComponent<UITextField>().GotFocus();
		// An empty value or a JSON empty string literal is skipped, which leaves both old names
		// null.
		string loginInfo = PlayerPrefs.GetString ("login_info");
		if (loginInfo != String.Empty && loginInfo != "\"\"") {
			Dictionary<string, object> dict = JsonReader.Deserialize<Dictionary<string,object>>(loginInfo);
			// last_name is read whenever first_name exists, so the two keys are expected together.
			if (dict.ContainsKey("first_name")) {
				oldFirstName = dict["first_name"].ToString();
				oldLastName = dict["last_name"].ToString();
			}
		}
		
		userNameText.Text = activeLanguage.email;
		passwordText.Text = activeLanguage.password;
		submitText.Text = activeLanguage.submit;
	}
	
	/// <summary>
	/// Trims leading and trailing whitespace as the user types by writing the trimmed text back
	/// into the field.
	/// </summary>
	private void usernameInputCallback(IUIObject obj) {
		string currentContents = userNameField.GetComponent<UITextField>().Text;
		currentContents = currentContents.Trim();
		userNameField.GetComponent<UITextField>().Text = currentContents;
	}
	/// <summary>
	/// Compares the field length with the buffer length to detect one edit per call. A longer field
	/// means its last character was just typed, so it is appended to truePassword_ and replaced by
	/// '*'; a shorter field drops the buffer's last character. For example, buffer "ab" with field
	/// "**c" becomes buffer "abc" and field "***". A space typed at the end is trimmed away before
	/// the comparison and is not recorded.
	/// </summary>
	private void passwordInputCallback(IUIObject obj)
	{
		string currentContents = passwordField.GetComponent<UITextField>().Text;
		if(currentContents.Length > 0)
		{
			currentContents = currentContents.Trim();
			truePassword_ = truePassword_.Trim();
			if(currentContents.Length < truePassword_.Length)
			{
				truePassword_ = truePassword_.Remove(truePassword_.Length -1);
				
			}
			else if(currentContents.Length > truePassword_.Length)
			{
				truePassword_ += currentContents[currentContents.Length -1]; 
				currentContents = currentContents.Remove(currentContents.Length-1);
				currentContents += '*';
			}
			
		}
		else if(truePassword_.Length > 0)
		{
			truePassword_ = string.Empty;
		}
		passwordField.GetComponent<UITextField>().Text = currentContents;
	}
	
	void appIsReady() {
	// Takes the language from the ApplicationController on the "Application" object, not from this
	// panel's activeLanguage.
	errorText.GetComponent<SpriteText>().Text = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.noLoginText;
	}
	
	
	// callbacks
	
	// Obtain a session_id for the app.
	public void getSessionInfo() {
		// Splits the player's source address on '?' and passes the rest of the first segment
		// starting with "session_id=" to clientScript; "x?session_id=42" yields "42". Without such
		// a segment, no request is made and neither callback fires.
		var params2 = Application.srcValue.Split( '?' );
                        if( params2 != null )
                        {
                                for( int i = 0, count = params2.Length; i < count; i++ )
                                {
                                        if( params2[i].StartsWith( "session_id=" ) )
                                        {
                                                var outData = params2[i].Substring( "session_id=".Length );
                                                Application.ExternalCall("debugOut", "a session_id was given");
                                                clientScript.getSessInfo(outData, loginFinished, problemWithLogin);
                                                break;
                                        }
                                }
                        }
	}
	
	// Attempts the login.  If there is a username and password entered, then the login is attempted
	//   after the old info in the fields is removed.
	void loginWasPressed() {
		string username = ((Transform)userNameField.transform).GetComponent<UITextField>().Text;
		// The username is lower-cased; the password comes from truePassword_ because the field
		// shows only asterisks.
		username = username.ToLower();
		string password = truePassword_;
		// If either part is empty, nothing happens. Otherwise the request is started first and the
		// children hidden; the callbacks show the result later.
		if ((username.Length > 0) && (password.Length > 0)) {
			login(username, password);
			removeAllChildren();
			// removes previous entry in the password field
			((Transform)passwordField.transform).GetComponent<UITextField>().Text = String.Empty;
			truePassword_ = String.Empty;
		}
	}
	
	// attempts to login the user
	public void login(string userName, string password) {
		clientScript.login(userName.Trim(), password.Trim(), loginFinished, problemWithLogin);
	}
	
	void loginFinished() {
		// The subscription dates are saved first, so that problemWithLogin can still check
		// sub_expires on a later failed attempt.
		PlayerPrefs.SetString("sub_expires", clientScript.getInformationFromOrganization("app", "sub_expires", true));
		PlayerPrefs.SetString("sub_created", clientScript.getInformationFromOrganization("app", "sub_created", true));
		// Login goes on only while a stored expiry exists and has not passed; this parse uses the
		// current culture.
		if (PlayerPrefs.GetString("sub_expires", String.Empty) != String.Empty && DateTime.Now <= DateTime.Parse(PlayerPrefs.GetString("sub_expires"))) {
			removeAllChildren();
			string last_modified = clientScript.getInformationFromOrganization("customizations", "splash", true);
			string prev_modified = PlayerPrefs.GetString("date_time");
			Dictionary<string, object> dict = JsonReader.Deserialize<Dictionary<string,object>>(PlayerPrefs.GetString("login_info"));
			string first = dict["first_name"].ToString();
			string last = dict["last_name"].ToString();
			// A fresh splash is downloaded when the names differ, when either timestamp is
			// missing, or when the server's splash timestamp is later than date_time; otherwise
			// the cached PNG is used. For example, a server timestamp one hour newer than
			// date_time forces a download.
			if (first != oldFirstName || last != oldLastName || prev_modified == String.Empty || last_modified == String.Empty || (DateTime.Parse(last_modified).ToUniversalTime() > (DateTime.Parse(prev_modified, System.Globalization.CultureInfo.InvariantCulture)).ToUniversalTime())) {
				// Remove the lastUpdated if the organization had changed
				if (first != oldFirstName || last != oldLastName) {
					PlayerPrefs.SetString("pref_last_modified", String.Empty);
				}
				string username = clientScript.getUsername();
				PlayerPrefs.SetString(username+"last_updated_splashpranayama", last_modified);
				// Written with the invariant culture, so the invariant parse in the comparison
				// above reads it back.
				PlayerPrefs.SetString("date_time", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
				string currOrganization = clientScript.getInformationFromOrganization("customizations", "splash", false);
				StartCoroutine(getAndApplyTextureFromServer(currOrganization));
			} else {
				// This path must match the file that getAndApplyTextureFromServer writes.
				string directory = "File://" + Application.persistentDataPath + "/cache/splashTexture.png";
				StartCoroutine(getAndApplyTextureFromCache(directory));
			}
		} else {
			// With the expiry missing or passed, only the splash background stays visible until
			// delayThenReset restores the panel.
			removeAllButSplash();
			errorText.SetActive(true);
			errorText.GetComponent<SpriteText>().Text = "Your subscription time has run out.";
			StartCoroutine(delayThenReset());
		}
	}
	
	// Function performed when the login fails.  Error propagates to the $SpriteText field, and
	// things are eventually reset to their original.
	void problemWithLogin() {
		errorText.GetComponent<SpriteText>().Text = clientScript.error;
		Application.ExternalCall("debugOut", "login has failed");
		string subExpires = PlayerPrefs.GetString("sub_expires", string.Empty);
		// The saved expiry and login_info allow offline use: when the error is anything other than
		// bad credentials or a missing subscription, the cached splash is shown for as long as
		// today is within the expiry.
		if (subExpires != String.Empty && PlayerPrefs.GetString("login_info", string.Empty) != String.Empty && clientScript.error != "Username or password is incorrect." && clientScript.error != "You don't have a proper subscription.") {
			if (DateTime.Today <= DateTime.Parse(subExpires)) {
				removeAllChildren();
				string directory = "File://" + Application.persistentDataPath + "/cache/splashTexture.png";
				StartCoroutine(getAndApplyTextureFromCache(directory));
			} else {
				removeAllButSplash();
				errorText.SetActiveRecursively(true);
				errorText.GetComponent<SpriteText>().Text = "Your subscription time has run out.";
				StartCoroutine(delayThenReset());
			}
		} else {
			// Any other failure forgets login_info, so the offline branch is not taken on the next
			// failure.
			PlayerPrefs.SetString("login_info", string.Empty);
			removeAllButSplash();
			errorText.SetActive(true);
			errorText.GetComponent<SpriteText>().Text = clientScript.error;
			StartCoroutine(delayThenReset());
		}
	}
	
	/// <summary>
	/// Waits 2.5 seconds, then shows every child again and hides only the error text.
	/// </summary>
	IEnumerator delayThenReset() {
		yield return new WaitForSeconds (2.5f);
		enableAllChildren();
		errorText.SetActive(false);
	}
	
	public void removeAllButSplash() {
		removeAllChildren();
		// Needs a direct child named splashBackground, which removeAllChildren has just hidden.
		transform.FindChild("splashBackground").gameObject.SetActive(true);
	}
	
	// utility functions
	// removes all the children of the Panel
	void removeAllChildren() {
		// Only direct children are switched off; anything below them stops rendering because its
		// parent is inactive.
		for (int i = 0; i < transform.GetChildCount(); i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void enableAllChildren() {
		for (int i = 0; i < transform.GetChildCount(); i++) {
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}
	
	// Replaces the background texture
	IEnumerator getAndApplyTextureFromServer(string url) {
		
		// An empty URL skips the download but still hides hider and moves on to the app.
		if (url != string.Empty) {
			WWW newTexture = new WWW ( url );
			yield return newTexture; // Wait for download to complete
			hider.SetActive(false);
			// If the download fails, the background and the cache stay unchanged, and the app
			// still starts.
			if (newTexture.error == null || newTexture.error == string.Empty) {
				background.renderer.material.mainTexture = newTexture.texture;
				yield return new WaitForSeconds (2.0f);
				if(!Directory.Exists(Application.persistentDataPath + "/cache/")) {
					Directory.CreateDirectory(Application.persistentDataPath + "/cache/");
				}
				// The texture is re-encoded as PNG, so the cache file always holds PNG data.
				File.WriteAllBytes(Application.persistentDataPath + "/cache/splashTexture.png", newTexture.texture.EncodeToPNG());
			}
		} else {
			hider.SetActive(false);
		}
		GameObject.Find("splash").GetComponent<Bootstrap>().goToApp();
		yield return 0;
	}
	
	IEnumerator getAndApplyTextureFromCache(string directory) {
		WWW newTexture = new WWW ( directory );
		yield return newTexture; // Wait for download to complete
		hider.SetActive(false);
		string username = clientScript.getUsername();
		// This per-user key is written in loginFinished; without it, the cache is not applied and
		// the app starts with the current background.
		string last = PlayerPrefs.GetString(username+"last_updated_splashpranayama", String.Empty);
		if (last == String.Empty) {
			GameObject.Find("splash").GetComponent<Bootstrap>().goToApp();
			yield return 0;
		} else if (newTexture.error == String.Empty || newTexture.error == null) {
			background.renderer.material.mainTexture = newTexture.texture;
			yield return new WaitForSeconds (2.0f);
			GameObject.Find("splash").GetComponent<Bootstrap>().goToApp();
			yield return 0;
		} else {
			// A failed cache read falls back to a download, which also rewrites the cache.
			string url = clientScript.getInformationFromOrganization("customizations", "splash", false);
			StartCoroutine(getAndApplyTextureFromServer(url));
		}
	}
		// load the cached file, and remove the childen
	IEnumerator getAndApplyTextureFromCacheThenRemove(string directory) {
		WWW newTexture = new WWW ( directory );
		yield return newTexture; // Wait for download to complete
		hider.SetActive(false);
		// Hides the whole panel, then puts the cached texture on the background.
		gameObject.SetActiveRecursively(false);
		background.renderer.material.mainTexture = newTexture.texture;
		yield return new WaitForSeconds (2.0f);
		yield return 0;
	}
	
	void loginHelpButtonPressed() {
		Application.OpenURL ("http://www.help.example/login_help/app");
	}
	
	/// <summary>
	/// Returns the first LanguagePack under the "LanguagePacks" object whose languageName equals nm
	/// exactly, or null when none matches.
	/// </summary>
	private LanguagePack languageFromName(string nm) {
		List<LanguagePack> possibleLangs = new List<LanguagePack>(GameObject.Find("LanguagePacks").GetComponentsInChildren<LanguagePack>());
		LanguagePack lang = null;
		for (int i = 0; i < possibleLangs.Count; i++) {
			if (nm == possibleLangs[i].languageName) {
				lang = possibleLangs[i];
				break;
			}
		}
		return lang;
	}
	
	
}
