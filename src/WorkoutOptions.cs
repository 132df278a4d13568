/// <summary>
/// The user options a workout is made with.
/// </summary>
public class WorkoutOptions {
	private string primaryVisualCue_;
	private AudioTheme audioTheme_;

	// accessors
	public string primaryVisualCue {
		get {
			return this.primaryVisualCue_;
		}
		set {
			this.primaryVisualCue_ = value;
		}
	}

	public AudioTheme audioTheme {
		get {
			return this.audioTheme_;
		}
		set {
			this.audioTheme_ = value;
		}
	}
}
