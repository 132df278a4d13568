/// <summary>
/// Keeps the text format mode ("normal", "chinese", "japanese", "korean", "russian") that the text
/// sprites use.
/// </summary>
public static class UISpriteTextFormatManager {

	private static string mode_ = "normal";

	public static string mode {
		get {
			return mode_;
		}
	}

	public static void updatedLanguage(string mode) {
		mode_ = mode;
	}
}
