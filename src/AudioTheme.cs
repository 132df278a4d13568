/// <summary>
/// Holds a theme name. Instances come only from themeFromName, which replaces the placeholder name
/// that the private constructor sets.
/// </summary>
public class AudioTheme {

	private string themeName_;

	private AudioTheme() {
		themeName_ = "defaultThemeName";
	}

	public string themeName {
		get {
			return themeName_;
		}
		set {
			themeName_ = value;
		}
	}

	public static AudioTheme themeFromName(string name) {
		return new AudioTheme(){ themeName = name };
	}
}
