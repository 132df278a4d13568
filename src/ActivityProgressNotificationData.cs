/// <summary>
/// Sent with every progress message: time and fraction of the current step, and of the current
/// cycle of the exercise. workoutDidProgress puts the time since the workout began in elapsedTime.
/// </summary>
public class ActivityProgressNotificationData {
	private float elapsedTime_;
	private float percentComplete_;
	private float elapsedExerciseTime_;
	private float percentExerciseComplete_;

	// accessors
	public float elapsedTime {
		get {
			return this.elapsedTime_;
		}
		set {
			this.elapsedTime_ = value;
		}
	}

	public float percentComplete {
		get {
			return this.percentComplete_;
		}
		set {
			this.percentComplete_ = value;
		}
	}

	public float elapsedExerciseTime {
		get {
			return this.elapsedExerciseTime_;
		}
		set {
			this.elapsedExerciseTime_ = value;
		}
	}

	public float percentExerciseComplete {
		get {
			return this.percentExerciseComplete_;
		}
		set {
			this.percentExerciseComplete_ = value;
		}
	}
}
