using UnityEngine;
using System.Collections;
using JsonFx.Json;

/// <summary>
/// The local record of finished workouts: a JSON array in PlayerPrefs, one entry per workout with
/// its date, the session's scratchName and the seconds it ran.
/// </summary>
public class WorkoutLog {

	private const string key_ = "workout_log";

	public static void logWorkout ( Workout workout, int seconds ) {
		ArrayList log = new ArrayList();
		string json = PlayerPrefs.GetString(key_, string.Empty);
		if ( json.Length > 0 ) {
			log.AddRange(JsonReader.Deserialize<System.Array>(json));
		}

		Hashtable record = new Hashtable();
		record.Add("date", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		record.Add("session", workout.session.scratchName);
		record.Add("seconds", seconds);
		log.Add(record);

		PlayerPrefs.SetString(key_, JsonWriter.Serialize(log));
	}

	public static void resetLog ( ) {
		PlayerPrefs.SetString(key_, string.Empty);
	}
}
