/*
 * Gives the app one shared object whose properties read and write PlayerPrefs directly, with no
 * cached copy, and fall back to a fixed default when a key has never been written. Strings and
 * ints map straight to PlayerPrefs calls. Floats go through getFloat and setFloat as text, and the
 * audio theme is stored by its themeName and rebuilt with AudioTheme.themeFromName. Changes
 * persist as PlayerPrefs persists them.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// The user's settings. Each one lives in PlayerPrefs under its own name and is read back from
/// there, so it survives a restart. Floats are kept as invariant-culture strings.
/// </summary>
public class UserOptionsManager {

	// implement singleton
	private static readonly UserOptionsManager _sharedInstance = new UserOptionsManager();

	/// <summary>
	/// The constructor is private, so _sharedInstance, reached through sharedManager, is the only
	/// instance.
	/// </summary>
	private UserOptionsManager ( ) {
	}

	// accessors
	public static UserOptionsManager sharedManager {
		get {
			return _sharedInstance;
		}
	}

	public string language {
		get {
			// Each read queries PlayerPrefs again, so a value set anywhere is seen at the next
			// get.
			return PlayerPrefs.GetString("language", "english");
		}
		set {
			PlayerPrefs.SetString("language", value);
		}
	}

	public string musicStyle {
		get {
			return PlayerPrefs.GetString("musicStyle", "Classical");
		}
		set {
			PlayerPrefs.SetString("musicStyle", value);
		}
	}

	public string opacityFocus {
		get {
			return PlayerPrefs.GetString("opacityFocus", "anatomical");
		}
		set {
			PlayerPrefs.SetString("opacityFocus", value);
		}
	}

	public string customSessions {
		get {
			// The empty default marks an unset value; callers get "" and never null.
			return PlayerPrefs.GetString("customSessions", string.Empty);
		}
		set {
			PlayerPrefs.SetString("customSessions", value);
		}
	}

	public string primaryVisualCue {
		get {
			return PlayerPrefs.GetString("primaryVisualCue", string.Empty);
		}
		set {
			PlayerPrefs.SetString("primaryVisualCue", value);
		}
	}

	public float foregroundVolume {
		get {
			return this.getFloat("foregroundVolume", 1f);
		}
		set {
			this.setFloat("foregroundVolume", value);
		}
	}

	public float backgroundVolume {
		get {
			return this.getFloat("backgroundVolume", 1f);
		}
		set {
			this.setFloat("backgroundVolume", value);
		}
	}

	public float anatomicalOpacity {
		get {
			return this.getFloat("anatomicalOpacity", 1f);
		}
		set {
			this.setFloat("anatomicalOpacity", value);
		}
	}

	public float dialOpacity {
		get {
			return this.getFloat("dialOpacity", 1f);
		}
		set {
			this.setFloat("dialOpacity", value);
		}
	}

	public int chimeAtEndOfWorkout {
		get {
			// These ints default to 1 and store whatever value the caller gives, with no range
			// check.
			return PlayerPrefs.GetInt("chimeAtEndOfWorkout", 1);
		}
		set {
			PlayerPrefs.SetInt("chimeAtEndOfWorkout", value);
		}
	}

	public int chimeBetweenExercise {
		get {
			return PlayerPrefs.GetInt("chimeBetweenExercise", 1);
		}
		set {
			PlayerPrefs.SetInt("chimeBetweenExercise", value);
		}
	}

	public int workoutLevel {
		get {
			return PlayerPrefs.GetInt("workoutLevel", 0);
		}
		set {
			PlayerPrefs.SetInt("workoutLevel", value);
		}
	}

	public int workoutPattern_course {
		get {
			return PlayerPrefs.GetInt("workoutPattern_course", 0);
		}
		set {
			PlayerPrefs.SetInt("workoutPattern_course", value);
		}
	}

	public int workoutTiming_course {
		get {
			return PlayerPrefs.GetInt("workoutTiming_course", 0);
		}
		set {
			PlayerPrefs.SetInt("workoutTiming_course", value);
		}
	}

	public int workoutDuration_course {
		get {
			return PlayerPrefs.GetInt("workoutDuration_course", 0);
		}
		set {
			PlayerPrefs.SetInt("workoutDuration_course", value);
		}
	}

	// kept by its name
	public AudioTheme audioTheme {
		get {
			// A key that was never written hands the name "defaultThemeName" to themeFromName.
			return AudioTheme.themeFromName(PlayerPrefs.GetString("audioTheme", "defaultThemeName"));
		}
		set {
			PlayerPrefs.SetString("audioTheme", value.themeName);
		}
	}

	private float getFloat ( string key, float defaultValue ) {
		string s = PlayerPrefs.GetString(key, string.Empty);
		// An empty or missing string means unset and returns the default; stored text that is not
		// a number makes float.Parse throw.
		return s.Length > 0 ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
	}

	private void setFloat ( string key, float value ) {
		// The "R" format writes the shortest text that parses back to the same float. With the
		// invariant culture, 0.75 is written as "0.75" in every locale, so getFloat reads it back
		// as 0.75.
		PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}
}
