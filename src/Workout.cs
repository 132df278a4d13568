/// <summary>
/// A session ready to run, with the options it was made with.
/// </summary>
public class Workout {
	private WorkoutSession session_;
	private WorkoutOptions options_;

	// accessors
	public WorkoutSession session {
		get {
			return this.session_;
		}
		set {
			this.session_ = value;
		}
	}

	// constructors
	public Workout ( WorkoutSession s, WorkoutOptions o ) {
		this.session_ = s;
		this.options_ = o;
	}

	/// <summary>
	/// Seconds the WorkoutProcessor takes: every exercise's cycle times its repetitions, plus the
	/// pause after each exercise that is followed by another one.
	/// </summary>
	public float duration ( ) {
		float total = 0;
		for ( int i=0; i < this.session_.exercises.Count; i++ ) {
			WorkoutExercise ex = this.session_.exercises[i];
			total += ex.duration() * ex.repetitions;
			if ( i < this.session_.exercises.Count-1 && ex.pauseDuration > 0 ) {
				total += ex.pauseDuration;
			}
		}
		return total;
	}
}
