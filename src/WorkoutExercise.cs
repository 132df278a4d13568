using System.Collections.Generic;

/// <summary>
/// One breathing pattern: its steps make one cycle, run repetitions times.
/// </summary>
public class WorkoutExercise {
	private string name_;
	private int repetitions_;
	private float selectedDuration_;
	private float pauseDuration_;
	private List<WorkoutStep> steps_;

	// accessors
	public string name {
		get {
			return this.name_;
		}
		set {
			this.name_ = value;
		}
	}

	public int repetitions {
		get {
			return this.repetitions_;
		}
		set {
			this.repetitions_ = value;
		}
	}

	// minutes
	public float selectedDuration {
		get {
			return this.selectedDuration_;
		}
		set {
			this.selectedDuration_ = value;
		}
	}

	// seconds of pause after this exercise, before the next one
	public float pauseDuration {
		get {
			return this.pauseDuration_;
		}
		set {
			this.pauseDuration_ = value;
		}
	}

	public List<WorkoutStep> steps {
		get {
			return this.steps_;
		}
	}

	// constructors
	public WorkoutExercise ( ) {
		this.steps_ = new List<WorkoutStep>();
	}

	/// <summary>
	/// Seconds of one cycle: the sum of the steps' durations.
	/// </summary>
	public float duration ( ) {
		float total = 0;
		for ( int i=0; i < this.steps_.Count; i++ ) {
			total += this.steps_[i].duration;
		}
		return total;
	}
}
