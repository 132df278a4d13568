/// <summary>
/// Which edition the app runs as; ApplicationController keeps full.
/// </summary>
public enum AppFeatureMode {
	full,
	lite,
	free
}
