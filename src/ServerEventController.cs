/*
 * Connects the app to ClientServerAPI for three flows: deciding at startup whether to refetch
 * preferences and feature data, pushing a full preference snapshot when a setting changes, and
 * reporting app-start and workout-end events. Server results reach the rest of the scene through
 * BroadcastMessage on notifiers[0] and notifiers[1]; the ApplicationController on notifiers[0]
 * supplies version, instance id, survey results and the log target. Outgoing data is first cached
 * in PlayerPrefs under the username. The finished callbacks clear that cache and the error
 * callbacks keep it, so unsent events pile up and are resent with the next one. Setting-change
 * handlers act only after activateSetters sets listen.
 */
using UnityEngine;
using System.Collections.Generic;  
using JsonFx.Json;
using System.Linq;

public class ServerEventController : MonoBehaviour 
{
	private const string appName = "pranayama";
	public ClientServerAPI clientScript;
	/// <summary>
	/// Index 0 must carry an ApplicationController and index 1 receives removePanelCompletly, so
	/// two entries are needed.
	/// </summary>
	public GameObject[] notifiers;
	private bool listen;
	private bool reportEnd;

	void Start()
	{
		// The change handlers below stay silent until activateSetters, the only code that sets
		// listen to true.
		listen = false;
		reportEnd = true;
	}

	#region start application interactions

		private void activateSetters()
		{
			listen = true;
		}

		/// <summary>
		/// The log fetch is asynchronous; the result arrives through finishedGettingLog or
		/// errorGettingLog.
		/// </summary>
		public void getLogFromServer(string startDate, string endDate)
		{
			clientScript.pranayamaGetLog(startDate, endDate, finishedGettingLog, errorGettingLog);
		}

		private void finishedGettingLog()
		{
			// Counts are read from clientScript after its request finishes, then broadcast under
			// ApplicationController.notificationTarget.
			notifiers[0].GetComponent<ApplicationController>().notificationTarget.BroadcastMessage("logDataRetrieved", clientScript.getExerciseCounts(), SendMessageOptions.DontRequireReceiver);
		}

		private void errorGettingLog()
		{
			notifiers[0].GetComponent<ApplicationController>().notificationTarget.BroadcastMessage("logDataError", SendMessageOptions.DontRequireReceiver);
		}

		public void getPreferencesFromServer()
		{
			// Written by finishedGettingPreferences in the invariant culture.
			string preferenceDate = PlayerPrefs.GetString("pref_last_modified", string.Empty);
			string serverPreferenceDate = clientScript.getInformationFromOrganization("app", "pref_last_modified", true);

			// Refetches when either stamp is missing, when no login is stored, or when the local
			// stamp is not newer than the server's. Equal stamps refetch too, because the test is
			// <=.
			if(preferenceDate == string.Empty || serverPreferenceDate == string.Empty || (System.DateTime.Parse(preferenceDate, System.Globalization.CultureInfo.InvariantCulture) <= System.DateTime.Parse(serverPreferenceDate)) || PlayerPrefs.GetString("login_info", string.Empty) == string.Empty)
			{
				clientScript.pranayamaGetPreferences(finishedGettingPreferences, errorGettingPreferences);
				Debug.Log("updating prefs");
			}
			else
			{
				Debug.Log("prefs are up to date");
				// Otherwise features come from the cache with an empty key, the same path
				// errorGettingPreferences takes.
				applyThisFeature(clientScript.getFeaturesFromCache(string.Empty));	
			}
		}
		
		private void finishedGettingPreferences()
		{
			clientScript.getPrefsFromServer();
			clientScript.getPranayamaFeaturesFromServer();

			// The stamp is taken right after both calls and lets later startups skip the fetch
			// while it is newer than the server's.
			PlayerPrefs.SetString("pref_last_modified", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		private void errorGettingPreferences()
		{
			applyThisFeature(clientScript.getFeaturesFromCache(string.Empty));	
		}

		/// <summary>
		/// Parses a feature payload; a missing section, or a missing payload, falls back to that
		/// section's cached copy. Ends by broadcasting finishStartingApplication and
		/// removePanelCompletly whichever branch ran.
		/// </summary>
		public void applyThisFeature(string data)
		{
			// A null payload becomes an empty dictionary, so both sections fall back to their
			// cached copies.
			Dictionary<string, object> collectOfData = data != null ? JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(data) : new Dictionary<string, object>();

			if(collectOfData.ContainsKey("symptom_details"))
			{
				System.Array symptomDetails = collectOfData["symptom_details"] as System.Array;

				for (int i = 0; i < symptomDetails.Length; i++)
				{
					// Each workout entry is serialized back to JSON text and added one at a time.
					WorkoutSessionLibrary.sharedManager.addWorkoutsFromServer(JsonWriter.Serialize(symptomDetails.GetValue(i)));
				}
			}
			else
			{
				applyThisFeatureFromCache("symptom_details", clientScript.getFeaturesFromCache("symptom_details"));
			}

			if(collectOfData.ContainsKey("survey_question"))
			{
				Dictionary<string, object> surveyQuestion = collectOfData["survey_question"] as Dictionary<string, object>;

				string question = string.Empty;
				// Defaults sent when the question lacks either key.
				int numButtons = -1;

				if(surveyQuestion.ContainsKey("question") && surveyQuestion.ContainsKey("number_of_buttons"))
				{
					question = (string)surveyQuestion["question"];
					// The direct cast needs the deserializer to have produced a boxed int.
					numButtons = (int)surveyQuestion["number_of_buttons"];
				}

				// The answer count goes out before the question text, here and in the cache path.
				notifiers[0].BroadcastMessage("loadSurveyAnswers", numButtons, SendMessageOptions.DontRequireReceiver);
				notifiers[0].BroadcastMessage("loadSurveyQuestion", question, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				applyThisFeatureFromCache("survey_question", clientScript.getFeaturesFromCache("survey_question"));
			}


			// The closing broadcasts run after both sections, whether those came from the payload
			// or the cache.
			notifiers[0].BroadcastMessage("finishStartingApplication", SendMessageOptions.DontRequireReceiver);
			notifiers[1].BroadcastMessage("removePanelCompletly", SendMessageOptions.DontRequireReceiver);
		}

		private void applyThisFeatureFromCache(string key, string data)
		{
			// symptom_details data is an array and is read again as one just below; only
			// survey_question uses this dictionary.
			Dictionary<string, object> collectOfData = data != null ? JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(data) : null;

			if(key == "symptom_details" && data != null)
			{
				System.Array symptomDetails = JsonFx.Json.JsonReader.Deserialize<System.Array>(data);

				for (int i = 0; i < symptomDetails.Length; i++)
				{
					WorkoutSessionLibrary.sharedManager.addWorkoutsFromServer(JsonWriter.Serialize(symptomDetails.GetValue(i)));
				}
			}

			// The cached section holds the question's own keys, as the server's survey_question does.
			if(key == "survey_question" && data != null && collectOfData.ContainsKey("question") && collectOfData.ContainsKey("number_of_buttons"))
			{
				string question = (string)collectOfData["question"];
				int numButtons = (int)collectOfData["number_of_buttons"];

				notifiers[0].BroadcastMessage("loadSurveyAnswers", numButtons, SendMessageOptions.DontRequireReceiver);
				notifiers[0].BroadcastMessage("loadSurveyQuestion", question, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// This branch also runs for symptom_details, so that fallback broadcasts the empty
				// question too.
				notifiers[0].BroadcastMessage("loadSurveyAnswers", -1, SendMessageOptions.DontRequireReceiver);
				notifiers[0].BroadcastMessage("loadSurveyQuestion", string.Empty, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void applyThisPref(string data)
		{
			string appliedData = data;

			// Matches a custom_courses value made of four quote characters and rewrites it to the
			// string "[]" before parsing.
			if(data.Contains("\"custom_courses\":\"\"\"\""))
			{
				appliedData = data.Replace("\"custom_courses\":\"\"\"\"", "\"custom_courses\":\"[]\"");
				UserOptionsManager.sharedManager.customSessions = "[]";

			}

			Debug.Log(appliedData);

			// Each known key is applied only when present; absent keys leave the current option
			// unchanged, except custom_courses.
			Dictionary<string, object> collectOfData = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(appliedData);

			if(collectOfData.ContainsKey("opacity_focus"))
			{
				notifiers[0].BroadcastMessage("opacityFocusLoad", (string)collectOfData["opacity_focus"], SendMessageOptions.DontRequireReceiver);
			}

			if(collectOfData.ContainsKey("opacity"))
			{
				// Read through ToString so that whichever numeric type the parser produced can be
				// converted.
				float value = (float)System.Convert.ToDouble(collectOfData["opacity"].ToString());
				UserOptionsManager.sharedManager.anatomicalOpacity = value;
				notifiers[0].BroadcastMessage("opacityChanged", value, SendMessageOptions.DontRequireReceiver);
			}

			if(collectOfData.ContainsKey("music_style"))
			{
				UserOptionsManager.sharedManager.musicStyle = (string)collectOfData["music_style"];

				// Sent without DontRequireReceiver, so Unity logs an error when nothing under
				// notifiers[0] handles it.
				notifiers[0].BroadcastMessage("musicStyleDidChange", (string)collectOfData["music_style"]);
			}

			if(collectOfData.ContainsKey("fg_vol"))
			{
				UserOptionsManager.sharedManager.foregroundVolume = (float)System.Convert.ToDouble(collectOfData["fg_vol"].ToString());
			}

			if(collectOfData.ContainsKey("bg_vol"))
			{
				UserOptionsManager.sharedManager.backgroundVolume = (float)System.Convert.ToDouble(collectOfData["bg_vol"].ToString());
			}

			if(collectOfData.ContainsKey("custom_courses"))
			{
				// The parsed value is written back as JSON text; a missing key resets the sessions
				// to an empty list.
				UserOptionsManager.sharedManager.customSessions = JsonWriter.Serialize(collectOfData["custom_courses"]);
			}
			else
			{
				UserOptionsManager.sharedManager.customSessions = "[]";
			}

			if(collectOfData.ContainsKey("language"))
			{
				UserOptionsManager.sharedManager.language =  collectOfData["language"].ToString();
			}
		}

		private void finishedSettingPrefs()
		{
			string username = clientScript.getUsername();
			// A successful send empties the preference cache; errorSettingPrefs leaves it.
			PlayerPrefs.SetString(username + "_pref_cachepranayama", string.Empty);
		}

		private void errorSettingPrefs()
		{
			Debug.Log("couldn't get through, retaining cache");
		}
#endregion

#region sending event interactions
		private string addNodeToJson(string jsonData, string newKey, string newValue)
		{
			//using jsonfx, as many links suggest
			JsonReader reader = new JsonReader(jsonData);
			// The cache must already hold an event_array. The new event is appended to a list
			// copy, and the array is replaced.
			var jsonEventDict = reader.Deserialize<Dictionary<string, object>>();
			System.Array events = jsonEventDict["event_array"] as System.Array;

			List<object> list = events.OfType<object>().ToList();

			Dictionary<string, object>  eventData = new Dictionary<string, object>();

			// Fields are not zero-padded, so five past nine is written 9:5.
			string timePoint = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + " " 
				+ System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute;

			// These event keys match those built by hand in appIsReady and
			// postWorkoutSurveyComplete.
			eventData["name"] = newKey;
			eventData["timestamp"] = timePoint;
			// Stored as a string, so the serializer escapes the nested JSON in newValue.
			eventData["data"] = newValue;

			list.Add(eventData);

			System.Array newEvents = list.ToArray();

			jsonEventDict["event_array"] = newEvents;
			
			return JsonWriter.Serialize(jsonEventDict);
		}

		/// <summary>
		/// This handler and the ones below ignore their argument and resend the whole preference
		/// snapshot from UserOptionsManager.
		/// </summary>
		private void indicatorWasSwitched(string focus)
		{
			if(listen)
			{
				sendEvents();
			}
		}

		private  void anatomicalOpacityDidChange(float opacity)
		{
			if(listen)
			{
				sendEvents();
			}
		}


		private   void customExercisesWereSaved(string customSessions)
		{
			if(listen)
			{
				sendEvents();
			}
		}

		private void musicStyleDidChange(SoundPack pack)
		{
			if(listen)
			{
				sendEvents();
			}
		}

		private void backgroundVolumeDidChange(float level)
		{
			if(listen)
			{
				sendEvents();
			}
		}

		private void foregroundVolumeDidChange(float level)
		{
			if(listen)
			{
				sendEvents();
			}
		}

		private void languageDidChange(LanguagePack languagePack)
		{
			if(listen)
			{
				sendEvents();
			}
		}

		private void sendEvents()
		{
			string username = clientScript.getUsername();

			// custom_courses is written here as a JSON string, its quotes and backslashes escaped,
			// while postWorkoutSurveyComplete writes it unquoted. Numbers use the invariant culture's
			// point.
			string serializedData = "{ "
				+ "\"opacity_focus\":\"" + UserOptionsManager.sharedManager.opacityFocus + "\", "
				+ "\"opacity\":" + UserOptionsManager.sharedManager.anatomicalOpacity.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ "\"custom_courses\":" + JsonWriter.Serialize(UserOptionsManager.sharedManager.customSessions) + ", "
				+ "\"music_style\":\"" + UserOptionsManager.sharedManager.musicStyle + "\", "
				+ "\"bg_vol\":" + UserOptionsManager.sharedManager.backgroundVolume.ToString(System.Globalization.CultureInfo.InvariantCulture) +  ", "
				+ "\"fg_vol\":" + UserOptionsManager.sharedManager.foregroundVolume.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ "\"language\":\"" + UserOptionsManager.sharedManager.language + "\"}";

			// Cached under username + "_pref_cachepranayama", which finishedSettingPrefs clears.
			PlayerPrefs.SetString(username + "_pref_cachepranayama", serializedData);
			// Sends the value just cached, read back from PlayerPrefs.
			clientScript.pranayamaSetPreferences(PlayerPrefs.GetString(username + "_pref_cachepranayama"), finishedSettingPrefs, errorSettingPrefs);
		}

		private void finishedSendingEvents()
		{
			string username = clientScript.getUsername();
			// Because the cache is cleared only on success, failed events stay cached and are
			// resent with the next event.
			PlayerPrefs.SetString(username + "_event_cache", string.Empty);
		}

		private void errorSendingEvents()
		{
			Debug.Log("keeping cache");
		}

		private void appIsReady()
		{
			// The device is always reported as win.
			string deviceString = "win";

			string username = clientScript.getUsername();
			string cache = PlayerPrefs.GetString(username + "_event_cache", string.Empty);

			string timePoint = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + " " 
				+ System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute;

			// JSON object text that becomes the data field of the appDidStart event.
			string eventData = "{ \"version\":\""+ notifiers[0].GetComponent<ApplicationController>().version +"\", \"device\":\"" + deviceString + "\", "
				+ "\"instance_id\":\"" + notifiers[0].GetComponent<ApplicationController>().instance_app_id + "\"}";

			if(cache == string.Empty)
			{
				// Built by hand. stringWithinAString escapes the quotes so eventData nests as a
				// string, matching what addNodeToJson produces.
				string newEvent = "{ \"event_array\":[{"
					+ "\"timestamp\":\"" + timePoint + "\", "
					+ "\"name\":\"appDidStart\", "
					+ "\"data\":\"" + stringWithinAString(eventData) + "\"}]}";
				PlayerPrefs.SetString(username + "_event_cache", newEvent);
			}
			else
			{
				PlayerPrefs.SetString(username + "_event_cache", addNodeToJson(cache, "appDidStart", eventData));
			}

			// Posts the whole cache, so every event still unsent goes out with this one.
			clientScript.pranayamaSendEvents(PlayerPrefs.GetString(username + "_event_cache"), "appDidStart", finishedSendingEvents, errorSendingEvents);
		}

		private void postWorkoutSurveyComplete(int result)
		{
			string username = clientScript.getUsername();
			string cache = PlayerPrefs.GetString(username + "_event_cache", string.Empty);

			string timePoint = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + " " 
				+ System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute;

			string serializedData = "{ "
				+ "\"opacity_focus\":\"" + UserOptionsManager.sharedManager.opacityFocus + "\", "
				+ "\"opacity\":" + UserOptionsManager.sharedManager.anatomicalOpacity.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ "\"custom_courses\":" + UserOptionsManager.sharedManager.customSessions + ", "
				+ "\"music_style\":\"" + UserOptionsManager.sharedManager.musicStyle + "\", "
				+ "\"bg_vol\":" + UserOptionsManager.sharedManager.backgroundVolume.ToString(System.Globalization.CultureInfo.InvariantCulture) +  ", "
				+ "\"fg_vol\":" + UserOptionsManager.sharedManager.foregroundVolume.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ "\"language\":\"" + UserOptionsManager.sharedManager.language + "\"}";

			// A parseable start time is rewritten in the same unpadded form as the timestamps;
			// otherwise the stored text is used as is.
			string start = PlayerPrefs.GetString("workoutStartTime", string.Empty);
			System.DateTime startTime;
			if(System.DateTime.TryParse(start, out startTime))
				start = startTime.Year + "-" + startTime.Month + "-" + startTime.Day + " " + startTime.Hour + ":" + startTime.Minute;

			// Survey results are concatenated without quotes, so they land as raw JSON values;
			// prefs is nested as an object.
			string eventData = "{ "
				+ "\"prefs\":" + serializedData + ", "
				+ "\"pre_survey\":" + notifiers[0].GetComponent<ApplicationController>().preWorkoutSurveyResult + ", "
				+ "\"post_survey\":" + notifiers[0].GetComponent<ApplicationController>().postWorkoutSurveyResult + ", "
				+ "\"instance_id\":\"" + notifiers[0].GetComponent<ApplicationController>().instance_app_id + "\","
				+ "\"workoutStartTime\":\"" + start  + "\"} ";

			if(cache == string.Empty)
			{
				// Built as objects and serialized, so eventData is escaped into a string here as
				// well.
				Dictionary<string, object> newEvent = new Dictionary<string, object>();

				newEvent["timestamp"] = timePoint;
				newEvent["name"] = "workoutDidEnd";
				newEvent["data"] = eventData;

				Dictionary<string, object> newEventArray = new Dictionary<string, object>();

				List<object> events = new List<object>();
				events.Add(newEvent);

				newEventArray["event_array"] = events.ToArray();

				string fullJson = JsonWriter.Serialize(newEventArray);

				PlayerPrefs.SetString(username + "_event_cache", fullJson);
			}
			else
			{
				// Appended to the existing cache in the same way as appDidStart events.
				PlayerPrefs.SetString(username + "_event_cache", addNodeToJson(cache, "workoutDidEnd", eventData));
			}

			clientScript.pranayamaSendEvents(PlayerPrefs.GetString(username + "_event_cache"), "workoutDidEnd", finishedSendingEvents, errorSendingEvents);
		}

		/// <summary>
		/// Escapes only double quotes, so {"a":1} becomes {\"a\":1}; backslashes and control
		/// characters are copied unchanged.
		/// </summary>
		private string stringWithinAString(string inception)
		{
			string final = string.Empty;

			for(int i = 0; i < inception.Length; i++)
			{
				if(inception[i] != '\"')
					final += inception[i];
				else
				{
					final += '\\';
					final += '\"';
				}
			}

			return final;
		}
#endregion
}
