/*
 * Talks to a remote wellness service over HTTP POST using Unity's WWW class and coroutines. Each
 * public request method starts a coroutine that posts a JSON body and waits for the reply. It then
 * records the request name, success flag and error text in shared fields and calls the caller's
 * success or error delegate. Login and session-info replies are parsed into cached user,
 * organization and pranayama-feature fields and stored in PlayerPrefs under "login_info", so
 * setUpInformation and getFeaturesFromCache can rebuild state offline. Later requests reuse
 * session_id_, so login, getSessInfo or setUpInformation must run first.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using JsonFx.Json;
using System.Collections.Generic;
using System;

/// <summary>
/// Must sit on a GameObject because every request runs through StartCoroutine. All coroutines write
/// the same status fields, so when requests overlap, the one that finishes last decides what
/// lastRequest, lastRequestSuccess and error report.
/// </summary>
public class ClientServerAPI : MonoBehaviour 
{
	private const string baseURL = "https://wellness.example";
	private const string loginURL = "https://wellness.example/api/login";
	private const string logoutURL = "https://wellness.example/api/logout.php";
	private const string getPreferencesURL = "https://wellness.example/api/get_preferences";
	private const string setPreferencesURL = "https://wellness.example/api/set_preferences";
	private const string getLogURL = "https://wellness.example/api/get_log";
	private const string sendEventsURL = "https://wellness.example/api/send_event";
	private const string getSessionInfoURL = "https://wellness.example/api/get_sessioninfo";

	private const string sendCameraSettingsURL = "http://camera-service.example/studio/persist_custom_camera.php";

	/// <summary>
	/// Must be assigned before getPrefsFromServer, getPranayamaFeaturesFromServer or loadFromCache,
	/// which call it without a null check.
	/// </summary>
	public ServerEventController serverEventController;
	
	/// <summary>
	/// Name of the most recently completed request, such as "login" or "get_log". It is set only
	/// after the response arrives, never when the request starts.
	/// </summary>
	private string lastRequest_;
	/// <summary>
	/// 1 after a successful request, 0 after any failure; it stays 0 until some request succeeds.
	/// </summary>
	private int lastRequestSuccess_;
	private string error_;
	
	private string uuid_;
	
	//Client Info
	private string session_id_;
	private string first_name_;
	private string last_name_;
	private string last_login_;
	private string email_;
	private string password_;
	
	//Organization Info
	private string orginizationName_;
	/// <summary>
	/// Set from the organization's customizations by login, getSessInfo and setUpInformation, and
	/// parsed as a JSON object by getInformationFromOrganization.
	/// </summary>
	private string customizationsInfo_;
	/// <summary>
	/// JSON array of the organization's apps, searched again on each getInformationFromOrganization
	/// call for the entry named "pranayama".
	/// </summary>
	private string appsInfo_;
	/// <summary>
	/// JSON of the pranayama app's "features" value; it keeps its previous value, or null, when a
	/// response has no pranayama app.
	/// </summary>
	private string appsInfo_Features_Pranayama;
	private string appsInfo_Features_Yoga;
	
	//Preferences
	private string preferences_;
	
	//Log Information
	private string logInformation_;
	
	
	public string lastRequest
	{
		get {return lastRequest_;}
	}	
	public int lastRequestSuccess
	{
		get {return lastRequestSuccess_;}
	}	
	public string error
	{
		get {return error_;}
	}	
	
	
	//DELEGATES//
	//--------Attempt Returned Error--------//
	//-------------------------------//
	//	Passes nothing to the method //
	//-------------------------------//
	public delegate void attemptReturnedError();
	
	//--------Finished Request--------//
	//-------------------------------//
	//	Passes nothing to the method //
	//-------------------------------//
	public delegate void finishedRequest();
	

	//LOGIN INFORMATION//
	public void login(string email, string password, finishedRequest success, attemptReturnedError error)
	{
		// Returns at once; the result arrives later through success or error, and through the
		// status fields.
		StartCoroutine(loginCoroutine(email, password,success,error)); 
	}

	/// <summary>
	/// Rebuilds the session from the cached "login_info" with no network call. A prior successful
	/// login or getSessInfo must have stored it, with email, session_id, names and organization
	/// present, or the indexers throw KeyNotFoundException.
	/// </summary>
	public void setUpInformation()
	{
		Dictionary<string, object> dictionary = JsonReader.Deserialize<Dictionary<string, object>>(PlayerPrefs.GetString("login_info", string.Empty));
		
		email_ = dictionary["email"].ToString();
		// The password is read from its own PlayerPrefs key, which only a successful login writes.
		password_ = PlayerPrefs.GetString("password", string.Empty);
		PlayerPrefs.SetString("email", email_);
		
		session_id_ = dictionary["session_id"].ToString();
				
		first_name_ = dictionary["first_name"].ToString();
		last_name_ = dictionary["last_name"].ToString();
		
		Dictionary<string, object> organizationDict = (Dictionary<string, object>) dictionary["organization"];
		// The name is JSON-serialized, so a string name is stored with its quotes; a name Yoga is
		// kept as "Yoga" including the quote marks.
		orginizationName_ = JsonWriter.Serialize(organizationDict["name"]);
		
		Array customizationArray = (Array) organizationDict["customizations"];
		customizationsInfo_ = "{ }";
		// Only the first customization object is used; with an empty array the placeholder "{ }"
		// remains.
		if(customizationArray.Length > 0)
		{
			customizationsInfo_ = JsonWriter.Serialize(customizationArray.GetValue(0));
		}
		customizationsInfo_ = JsonWriter.Serialize(organizationDict["customizations"]);

		appsInfo_ = JsonWriter.Serialize(organizationDict["apps"]);
		
		
		Array appsArray = (Array) organizationDict["apps"];
		int pranayama = -1;
		// Stops at the first entry named "pranayama"; the index stays -1 if there is none.
		for(int i = 0; i < appsArray.Length; i++)
		{
			Dictionary<string, object> arrayDict = (Dictionary<string, object>) appsArray.GetValue(i);
			if(arrayDict["name"].ToString() == "pranayama")
			{
				pranayama = i; 
				break;}
		}
		
		// A cached login with no pranayama app leaves the features unset.
		if (pranayama >= 0) {
			Dictionary<string, object> dict = (Dictionary<string, object>) appsArray.GetValue(pranayama);
			appsInfo_Features_Pranayama = JsonWriter.Serialize(dict["features"]);
		}
	}

	//SESSION INFORMATION//
	public void getSessInfo(string id, finishedRequest success, attemptReturnedError error)
	{
		StartCoroutine(getSessInfoCoroutine(id, success, error));
	}

	private IEnumerator getSessInfoCoroutine(string id, finishedRequest success, attemptReturnedError error)
	{
		// Body is a single-field object such as { "session_id":"abc"}.
		string postedJson = "{ \"session_id\":\"" + id + "\"}";

		ASCIIEncoding encoding = new ASCIIEncoding();
		WWW interwebs = new WWW(getSessionInfoURL, encoding.GetBytes(postedJson));

		// Suspends until the request finishes; unlike login, there is no timeout here.
		yield return interwebs;

		lastRequest_ = "get_sessioninfo";
		error_ = string.Empty;

		if(interwebs.error != null)
		{
			lastRequestSuccess_ = 0;
			// The id is appended to the network error text, so callers can see which session
			// failed.
			error_ = interwebs.error + " " + id;
			error();
		}
		else
		{
			Dictionary<string, object> responseDictionary = JsonReader.Deserialize<Dictionary<string, object>>(interwebs.text);

			// The server reports logical failures through a non-empty "error" field even when HTTP
			// succeeds; a reply without that key throws KeyNotFoundException.
			if(responseDictionary["error"].ToString().Length > 0)
			{
				lastRequestSuccess_ = 0;
				error_ = responseDictionary["error"].ToString();
				error();
			}
			else
			{
				lastRequestSuccess_ = 1;
				// The reply is re-serialized and cached as "login_info", which later lets
				// setUpInformation and getFeaturesFromCache work offline.
				PlayerPrefs.SetString("login_info", JsonWriter.Serialize(responseDictionary));

				session_id_ = responseDictionary["session_id"].ToString();
				first_name_ = responseDictionary["first_name"].ToString();
				last_name_ = responseDictionary["last_name"].ToString();

				email_ = responseDictionary["email"].ToString();
				PlayerPrefs.SetString("email",email_);

				Dictionary<string, object> organizationDict = (Dictionary<string, object>) responseDictionary["organization"];
				orginizationName_ = JsonWriter.Serialize(organizationDict["name"]);

				Array customizationArray = (Array) organizationDict["customizations"];
				customizationsInfo_ = "{ }";
				if(customizationArray.Length > 0)
				{
					customizationsInfo_ = JsonWriter.Serialize(customizationArray.GetValue(0));
				}
				appsInfo_ = JsonWriter.Serialize(organizationDict["apps"]);

				Array appsArray = (Array) organizationDict["apps"];

				int pranayama = -1;
				int yoga = -1;
				// No break, so if "pranayama" appears twice the later entry's index wins.
				for(int i = 0; i < appsArray.Length; i++)
				{
					Dictionary<string , object> arrayDict = (Dictionary<string, object>) appsArray.GetValue(i);
					if(arrayDict["name"].ToString() == "pranayama")
					{
						pranayama = i;
					}
					else if(arrayDict["name"].ToString() == "core_yoga")
					{
						yoga = i;
					}
				}

				// Without a pranayama app the request counts as failed, and the success flag set
				// above is reset to 0.
				if (pranayama >= 0) {
					Dictionary<string,object> pranaDict = (Dictionary<string,object>) appsArray.GetValue(pranayama);
					appsInfo_Features_Pranayama = JsonWriter.Serialize(pranaDict["features"]);
					success();
				} else {
					lastRequestSuccess_ = 0;
					error_ = "You don't have a subscription for Pranayama.";
					error();
				}
			}
		}
		yield return 0;
	}
	
	private IEnumerator loginCoroutine(string email, string password, finishedRequest success, attemptReturnedError error)
	{
		StringBuilder sb = new StringBuilder();
		
		// Create a writer that outputs to the StringBuilder.
		JsonWriter writer = new JsonWriter(sb);
		
		//Check if this device has an instance ID already, if no.. generate one
		string uid =PlayerPrefs.GetString("prana_instanceid", System.Guid.NewGuid().ToString());
		// Set the always valid installation id for PRANAYAMA Android
		PlayerPrefs.SetString("prana_instanceid", uid);

		// The values are written as JSON strings and sent as UTF-8, so quotes, backslashes and
		// letters outside ASCII reach the server as typed.
		string json = "{ \"install_guid\":" + JsonWriter.Serialize(uid) + ", \"email\":"+ JsonWriter.Serialize(email) + ", \"password\":"+ JsonWriter.Serialize(password)+"}";
		
		// Passing post data makes WWW send a POST.
		WWW interwebs = new WWW(loginURL, Encoding.UTF8.GetBytes(json));
		
		float time = 0.0f;
		// Waits up to 10 seconds, or only 2 seconds when a cached login already exists.
		float checkTime = 10.0f;
		if(PlayerPrefs.GetString("login_info", string.Empty) != string.Empty)
		{
			checkTime = 2.0f;
		}
		
		// Polls once per frame and adds each frame's duration; at 60 frames per second, the
		// 10-second limit takes about 600 frames.
		while(time < checkTime && interwebs.isDone == false)
		{
			time += 1 * Time.deltaTime;
			yield return 1;
		}		
		lastRequest_ = "login";
		error_ = string.Empty;
		
		// Reaching checkTime minus 0.01 counts as a timeout; with a 2-second limit, 1.995 seconds
		// already fails. The caller always gets the same fixed message, and the details go only to
		// the log.
		if(interwebs.error != null || time >= (checkTime - 0.01f))
		{
			Debug.Log(time);
			lastRequestSuccess_ = 0;
			Debug.Log(interwebs.error);
			error_ = "Could not connect to the server.";
			Debug.Log(error_);
			error();
		}
		else
		{
			Dictionary<string, object> responseDictionary = JsonReader.Deserialize<Dictionary<string, object>>(interwebs.text);

			if(responseDictionary["error"].ToString().Length > 0)
			{
				lastRequestSuccess_ = 0;
				error_ = responseDictionary["error"].ToString();
				error();
			}
			else
			{
				lastRequestSuccess_ = 1;
				// Caches the raw reply text, which getSessInfo would otherwise replace with its
				// re-serialized copy.
				PlayerPrefs.SetString("login_info",interwebs.text);
				PlayerPrefs.SetString("password",password);// use this password to log in with when time out
				email_ = email;
				password_ = password;
				
				session_id_ = responseDictionary["session_id"].ToString();
				first_name_ = responseDictionary["first_name"].ToString();
				last_name_ = responseDictionary["last_name"].ToString();
				
				// Replaces the typed email with the server's value, and that value is what
				// getUsername later returns.
				email_ = responseDictionary["email"].ToString();
				PlayerPrefs.SetString("email",email_);
				
				Dictionary<string, object>  organizationDict = (Dictionary<string, object>) responseDictionary["organization"];
				orginizationName_ = JsonWriter .Serialize(organizationDict["name"]);
				
				Array customizationArray = (Array) organizationDict["customizations"];
				customizationsInfo_ = "{ }";
				if(customizationArray.Length > 0)
				{
					customizationsInfo_ = JsonWriter.Serialize(customizationArray.GetValue(0));
				}
				appsInfo_ = JsonWriter.Serialize(organizationDict["apps"]);
				
				Array appsArray = (Array) organizationDict["apps"];

				int pranayama = -1;
				int yoga = -1;
				for(int i = 0; i < appsArray.Length; i++)
				{
					Dictionary<string , object> arrayDict = (Dictionary<string, object>) appsArray.GetValue(i);
					if(arrayDict["name"].ToString() == "pranayama") 
					{
						pranayama = i;
					}
					else if(arrayDict["name"].ToString() == "core_yoga")
					{
						yoga = i;
					}

				}
				
				// dict is null when no pranayama app exists; the short-circuit && below keeps it
				// from being indexed.
				Dictionary<string,object> dict = pranayama >= 0 ? (Dictionary<string,object>) appsArray.GetValue(pranayama) : null;
				// Success needs both a pranayama app and a "features" key; otherwise the whole
				// login fails and the caller's error runs.
				if (pranayama >= 0 && dict.ContainsKey("features")) {
					appsInfo_Features_Pranayama = JsonWriter.Serialize(dict["features"]);
					success();
				} else {
					lastRequestSuccess_ = 0;
					error_ = "You don't have a proper subscription.";
					error();
				}
			}
		}
		yield return 0;
	}
	
	
	//LOGOUT//
	public void logout()
	{
		StartCoroutine(logoutCoroutine());
	}
	
	/// <summary>
	/// Has no callbacks; callers learn the outcome only from the status fields. The cached login
	/// and session fields are left unchanged.
	/// </summary>
	private IEnumerator logoutCoroutine()
	{	
		string postedJson = "{ \"session_id\":\"" + session_id_ + "\"}";

		ASCIIEncoding encoding = new ASCIIEncoding();
		WWW interwebs = new WWW(logoutURL, encoding.GetBytes(postedJson));
		
		yield return interwebs;		
		
		lastRequest_ = "logout";
		error_ = string.Empty;
		
		if(interwebs.error != null)
		{
			lastRequestSuccess_ = 0;
			error_ = "Could not connect to the server.";
			// Ends the coroutine before parsing, because there is no usable reply text.
			yield break;
		}
			
		JsonReader data = new JsonReader(interwebs.text);		
		Dictionary<string, object> dict = data.Deserialize<Dictionary<string, object>>();
		
		// As in the other requests, a non-empty "error" field means failure even on HTTP success.
		if(dict["error"].ToString().Length > 0)
		{
			lastRequestSuccess_ = 0;
			
			error_ = dict["error"].ToString();
		}
		else
		{
			lastRequestSuccess_ = 1;
		}
		
		yield return 0;
	}
	
	//PREFERENCES//
	public void pranayamaGetPreferences(finishedRequest success, attemptReturnedError error)
	{
		StartCoroutine(pranayamaGetPreferencesCoroutine(success,error));
	}
	
	private IEnumerator pranayamaGetPreferencesCoroutine(finishedRequest success, attemptReturnedError error)
	{
		// Requests only the pranayama app's preferences for the current session.
		string postedJson = "{ \"session_id\":\"" + session_id_ + "\", \"app\":\"pranayama\"}";
		
		ASCIIEncoding encoding = new ASCIIEncoding();
		WWW interwebs = new WWW(getPreferencesURL, encoding.GetBytes(postedJson));
		
		yield return interwebs;		
		
		lastRequest_ = "get_preferences";
		error_ = string.Empty;
		
		if(interwebs.error != null)
		{
			lastRequestSuccess_ = 0;
			error_ = "Could not connect to the server.";
			error();
		}
		else
		{
			JsonReader data = new JsonReader(interwebs.text);
			
			Dictionary<string, object> responseDict = data.Deserialize<Dictionary<string, object>>();
			
			if(responseDict["error"].ToString().Length > 0)
			{
				lastRequestSuccess_ = 0;
				error_ = responseDict["error"].ToString();
				error();
			}
			else
			{
				//Cacheing the preferences
				//To be retrieved offline the next time the app is initialized
				PlayerPrefs.SetString("prefs",JsonWriter.Serialize(responseDict["prefs"]));
				lastRequestSuccess_ = 1;
				// Holds the same serialized prefs that were cached, which getPrefsFromServer later
				// cleans up and applies.
				preferences_ = JsonWriter.Serialize(responseDict["prefs"]);
				success ();
			}
		}
	yield return 0;
	}
	
	public void pranayamaSetPreferences(string preferences, finishedRequest success, attemptReturnedError error)
	{
		StartCoroutine(pranayamaSetPreferencesCoroutine(preferences,success,error));
	}
	
	private IEnumerator pranayamaSetPreferencesCoroutine(string preferences, finishedRequest success, attemptReturnedError error)
	{
		// The preferences go as one JSON string, every quote and backslash escaped, in UTF-8.
		string postedJson = "{ \"session_id\":\"" + session_id_ + "\", \"app\":\"pranayama\", \"prefs\":" + JsonWriter.Serialize(preferences) + "}";
		// Unlike the other requests in this class, this body is encoded as UTF-8 rather than
		// ASCII.
		WWW interwebs = new WWW(setPreferencesURL, Encoding.UTF8.GetBytes(postedJson));
		
		yield return interwebs;	
		
		lastRequest_ = "set_preferences";
		error_ = string.Empty;
		
		if(interwebs.error != null)
		{
			lastRequestSuccess_ = 0;
			error_ = "Could not connect to the server.";
			error();
		}
		else
		{
			JsonReader data = new JsonReader(interwebs.text);
			
			Dictionary<string, object> responseDictionary = data.Deserialize<Dictionary<string, object>>();
			
			if(responseDictionary["error"].ToString().Length > 0)
			{
				lastRequestSuccess_ = 0;
				error_ = responseDictionary["error"].ToString();
				error();
			}
			else
			{
				lastRequestSuccess_ = 1;
				success();
			}
		}
	yield return 0;
	}
	
	//LOGS//
	public void pranayamaGetLog(string startDate, string endDate, finishedRequest success, attemptReturnedError error)
	{
		StartCoroutine(pranayamaGetLogCoroutine(startDate,endDate,success,error));
	}
	
	private IEnumerator pranayamaGetLogCoroutine(string startDate, string endDate, finishedRequest success, attemptReturnedError error)
	{
		// DateTime.Parse uses the current culture and throws FormatException on unparsable input,
		// before any request is sent.
		DateTime startDateTime = DateTime.Parse(startDate);
		DateTime endDateTime = DateTime.Parse(endDate);

		// Fields are not zero-padded, so month 3 and day 5 become "-3-5". The end time 23:59 takes
		// in the whole end day.
		string startDateString = startDateTime.Year + "-" + startDateTime.Month + "-" + startDateTime.Day + " 00:00";
		string endDateString = endDateTime.Year + "-" + endDateTime.Month + "-" + endDateTime.Day + " 23:59";
		
		string postedJson = "{ \"session_id\":\"" + session_id_ + "\", \"app\":\"pranayama\", \"start\":\"" + startDateString + "\", \"end\":\"" + endDateString + "\"}";

		ASCIIEncoding encoding = new ASCIIEncoding();
		WWW interwebs = new WWW(getLogURL, encoding.GetBytes(postedJson));
		
		yield return interwebs;	
		
		lastRequest_ = "get_log";
		error_ = string.Empty;
		
		if(interwebs.error != null)
		{
			lastRequestSuccess_ = 0;
			error_ = "Could not connect to the server.";
			error();
		}
		else
		{
			JsonReader data = new JsonReader(interwebs.text);
			Dictionary<string, object> responseDictionary = data.Deserialize<Dictionary<string, object>>();
			
			if(responseDictionary["error"].ToString().Length > 0)
			{
				lastRequestSuccess_ = 0;
				error_ = responseDictionary["error"].ToString();
				error();
			}
			else
			{
				lastRequestSuccess_ = 1;
				// The events array is both cached and kept in logInformation_, which
				// getExerciseCounts reads.
				PlayerPrefs.SetString ("log_data",JsonWriter.Serialize(responseDictionary["events"]));
				logInformation_ = JsonWriter.Serialize(responseDictionary["events"]);
				success();
			}
		}
	}
	
	//SEND EVENTS//
	public void pranayamaSendEvents(string event_, string name_, finishedRequest success, attemptReturnedError error)
	{
		StartCoroutine(pranayamaSendEventsCoroutine(event_,name_,success,error));
	}
	
	private IEnumerator pranayamaSendEventsCoroutine(string event_, string name_, finishedRequest success, attemptReturnedError error)
	{
		// event_ is inserted raw as the "data" value, so it must already be valid JSON text.
		string postedJson = "{ \"session_id\":\"" + session_id_ + "\", \"app\":\"pranayama\", \"data\":" + event_ + "}";

		ASCIIEncoding encoding = new ASCIIEncoding();
		WWW interwebs = new WWW(sendEventsURL, encoding.GetBytes(postedJson));
		yield return interwebs;
		
		lastRequest_ = "send_event";
		error_ = string.Empty;
		
		if(interwebs.error != null)
		{
			lastRequestSuccess_ = 0;
			error_ = "Could not connect to the server.";
			error();
		}
		else
		{
			JsonReader data = new JsonReader(interwebs.text);
			
			Dictionary<string, object> responseDictionary = data.Deserialize<Dictionary<string, object>>();
			
			if(responseDictionary["error"].ToString().Length > 0)
			{
				lastRequestSuccess_ = 0;
				error_ = responseDictionary["error"].ToString();
				error();
			}
			else
			{
				lastRequestSuccess_ = 1;				
				success();
			}
		}
		
		yield return 0;
	}
	
	
	/// <summary>
	/// Dispatches on its arguments. subCategory "name" returns the organization name, and
	/// "customizations" answers only the "splash" request. Otherwise infoWanted names a field of
	/// the pranayama app entry, or else a key in its features. An empty string comes back when
	/// nothing matches.
	/// </summary>
	public string getInformationFromOrganization(string subCategory, string infoWanted, bool lastMod)
	{
		if (subCategory == "name") 
		{
			return orginizationName_;
		}
		 else if(subCategory == "customizations")
		{
			// Returns the splash value "S" when present; otherwise execution falls through to the
			// final empty string.
			if(infoWanted == "splash" && lastMod==false)
			{
				Dictionary<string , object> dict = JsonReader.Deserialize<Dictionary<string, object>>(customizationsInfo_);
				if (dict.ContainsKey("S")) 
				{
					return dict["S"].ToString();
				}
			}
			else if(infoWanted == "splash" && lastMod==true)
			{
				Dictionary<string , object> dict = JsonReader.Deserialize<Dictionary<string, object>>(customizationsInfo_);
				if (dict.ContainsKey("S")) 
				{
					// Runs only when "S" exists; a missing "last_modified" then throws
					// KeyNotFoundException.
					return dict["last_modified"].ToString();
				}
			}
			else
			{
				// Any customization request other than "splash" gets this fixed text instead of an
				// empty string.
				return "getInformationFromOrganization error";
			}
		
		}
		else if(infoWanted == "sub_expires")
		{
			Array appsArray = JsonReader.Deserialize<Array>(appsInfo_);
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(dict["name"].ToString() == "pranayama")
				{
					// Throws KeyNotFoundException if the pranayama entry lacks "sub_expires".
					return dict[infoWanted].ToString();
				}
			}
		}
		else if(infoWanted == "pref_last_modified")
		{
			Array appsArray = JsonReader.Deserialize<Array>(appsInfo_);
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(dict["name"].ToString() == "pranayama")
				{
					if (dict.ContainsKey("pref_last_modified")) {
						return dict["pref_last_modified"].ToString();
					} else {
						// A missing key ends the search, so the method returns an empty string.
						break;
					}
				}
			}
		}
		else if(infoWanted == "sub_created")
		{
			Array appsArray = JsonReader.Deserialize<Array>(appsInfo_);
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(dict["name"].ToString() == "pranayama")
				{
					return dict[infoWanted].ToString();
				}
			}
		}
		else if(infoWanted == "log_last_event")
		{
			Array appsArray = JsonReader.Deserialize<Array>(appsInfo_);
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(dict["name"].ToString() == "pranayama")
				{
					return dict[infoWanted].ToString();
				}
			}
		}
		else 
		{
			// Any other infoWanted is treated as a feature name; an absent feature throws
			// KeyNotFoundException.
			Array appsArray = JsonReader.Deserialize<Array>(appsInfo_);
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(dict["name"].ToString() == "pranayama")
				{
					Dictionary<string , object> featureDict = (Dictionary<string,object>) dict["features"];
					return featureDict[infoWanted].ToString();
				}
			}
		}	
		return string.Empty;
	}
	
	/// <summary>
	/// Removes the escaping left when a JSON object was stored as a JSON string. Trace with the
	/// eleven characters "{\"a\":1}" including outer quotes. The outer quotes are dropped as first
	/// and last characters, and each backslash before a quote is dropped. The inner quotes are
	/// kept, which yields {"a":1}.
	/// </summary>
	private string cleanUpForJson(string jsonString)
	{
		string sanitizedString = string.Empty;
		for(int i = 0; i < jsonString.Length; i++)
		{
			// Every character other than a backslash or quote is copied unchanged.
			if((jsonString[i] != '\\' && jsonString[i] != '"'))
			{
				sanitizedString += jsonString[i];
			}
			else if(jsonString[i] == '\\' && i+1 < jsonString.Length && jsonString[i+1] != '\\' && jsonString[i+1] != '"')
			{
				sanitizedString += jsonString[i];
			}
			else if(jsonString[i] == '"' && i != 0 && i != (jsonString.Length-1) && (i+1) < jsonString.Length && jsonString[i+1] != '[' && jsonString[i+1] != '{'  && jsonString[i-1] != '}'  && jsonString[i-1] != ']')
			{
				if((i-2) >= 0)
				{
					// Also drops a quote two characters after a closing bracket or brace, as in
					// }," where a comma sits between them.
					if(jsonString[i-2] != ']' && jsonString[i-2] != '}')
					{
						sanitizedString += jsonString[i];
					}
				}
				else if((i-1) == 0)//first char is  "
				{
					sanitizedString += jsonString[i];
				}
				
			}
		}
		return sanitizedString;
	}
	
	public void getPrefsFromServer()
	{
		// Needs a successful pranayamaGetPreferences first. The cleaned text overwrites
		// preferences_, so a second call cleans it again.
		preferences_ = cleanUpForJson(preferences_);
		serverEventController.applyThisPref(preferences_);
	}
	
	public void getPranayamaFeaturesFromServer()
	{
		// Passes null if no login or setUpInformation has found pranayama features.
		serverEventController.applyThisFeature(appsInfo_Features_Pranayama);
	}
	
	public string getUsername()
	{
		// Reads PlayerPrefs rather than fields, so it works after a restart as long as a login was
		// cached.
		return PlayerPrefs.GetString("email");
	}
	
	public string getPassword()
	{
		return PlayerPrefs.GetString("password");
	}
	
	public string getFirstName()
	{
		return first_name_;
	}
	
	public string getLastName()
	{
		return last_name_;
	}
	
	/// <summary>
	/// Reads only the cached "login_info". An empty key returns the whole pranayama features JSON,
	/// and any other key returns just that feature's JSON. Null is returned with no cache, no
	/// pranayama app, or an absent key.
	/// </summary>
	public string getFeaturesFromCache(string key)
	{

		string features = null;
		
		if(PlayerPrefs.GetString("login_info", string.Empty) != string.Empty && key == string.Empty)//if no key, return all ,otherwise, return corresponsing key only
		{
			Dictionary<string, object> dictionary = JsonReader.Deserialize<Dictionary<string, object>>(PlayerPrefs.GetString("login_info", string.Empty));
			Dictionary<string, object> organizationDict = (Dictionary<string, object>) dictionary["organization"];
			Array appsArray = (Array) organizationDict["apps"];
			int pranayama = -1;
			int yoga = -1;
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> arrayDict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(arrayDict["name"].ToString() == "pranayama")
				{
					pranayama = i;
				}
				else if(arrayDict["name"].ToString() == "core_yoga")
				{
					yoga = i;
				}
			}
			
			// No pranayama app in the cached login: no features, and null is returned.
			if (pranayama >= 0) {
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(pranayama);
				// A pranayama entry without "features" throws KeyNotFoundException here.
				features = JsonWriter.Serialize(dict["features"]);
			}
		}
		else if(PlayerPrefs.GetString("login_info", string.Empty) != string.Empty && key != string.Empty)
		{
			Dictionary<string, object> dictionary = JsonReader.Deserialize<Dictionary<string, object>>(PlayerPrefs.GetString("login_info", string.Empty));
			Dictionary<string, object> organizationDict = (Dictionary<string, object>) dictionary["organization"];
			Array appsArray = (Array) organizationDict["apps"];
			int pranayama = -1;
			int yoga = -1;
			for(int i = 0; i < appsArray.Length; i++)
			{
				Dictionary<string , object> arrayDict = (Dictionary<string, object>) appsArray.GetValue(i);
				if(arrayDict["name"].ToString() == "pranayama")
				{
					pranayama = i; 
				}
				else if(arrayDict["name"].ToString() == "core_yoga")
				{
					yoga = i;
				}

			}
			
			if (pranayama >= 0) {
				Dictionary<string , object> dict = (Dictionary<string, object>) appsArray.GetValue(pranayama);
				Dictionary<string , object> featureDict = (Dictionary<string,object>) dict["features"];
				
				
				if(featureDict.ContainsKey(key) )
				{
					// The value is serialized, so a string feature comes back wrapped in quotes.
					features = JsonWriter.Serialize(featureDict[key]);
				}
			}
			
		}

		return features;
	}

	public string getPrefsFromCache()
	{
		// Returns an empty string if preferences have never been fetched.
		return PlayerPrefs.GetString("prefs");
	}
	
	public void loadFromCache() 
	{	
		// Applies cached features without a network call; it passes null when nothing usable is
		// cached.
		serverEventController.applyThisFeature(getFeaturesFromCache(string.Empty));
	}
		
	//PRANA CALENDAR FUNCTIONS//
	public Dictionary<string, int> getExerciseCounts()
	{
		Dictionary<string,int> exerciseCount = new Dictionary<string, int>();
		Array arrayFromResponse = JsonReader.Deserialize<Array> (logInformation_);

		for(int i = 0; i < arrayFromResponse.Length; i++)
		{
			Dictionary<string ,object> localDictionary = (Dictionary<string,object>) arrayFromResponse.GetValue(i);
			// The cast throws InvalidCastException if an event's name is not a string, and a
			// missing name throws KeyNotFoundException.
			if((string) localDictionary ["name"] == "workoutDidEnd") 
			{
				DateTime dt = DateTime.Parse((string) localDictionary["timestamp"]);
				// The key is month/day/year without zero padding, so day 5 of month 3 is keyed
				// "3/5/" followed by the year.
				string date = dt.Month + "/" + dt.Day + "/" + dt.Year;
				if(exerciseCount.ContainsKey(date)) {
					exerciseCount[date]++;
				} else exerciseCount[date]=1;
				
			}

		}
		return exerciseCount;
	}
}
