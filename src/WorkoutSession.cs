/*
 * Holds a session's names, description, stock flags, counts and its exercises; Workout sums the
 * exercises into a duration, WorkoutProcessor runs them in list order, and WorkoutLog records the
 * scratchName.
 */
using System.Collections.Generic;

/// <summary>
/// A named list of exercises: a stock session, a custom one or a course.
/// </summary>
public class WorkoutSession {
	private string name_;
	/// <summary>
	/// WorkoutLog stores this value, not name, with each finished workout.
	/// </summary>
	private string scratchName_;
	private string description_;
	private bool isStock_;
	private int stockId_;
	private int counts_;
	private List<WorkoutExercise> exercises_;

	// accessors
	public string name {
		get {
			return this.name_;
		}
		set {
			this.name_ = value;
		}
	}

	public string scratchName {
		get {
			return this.scratchName_;
		}
		set {
			this.scratchName_ = value;
		}
	}

	public string description {
		get {
			return this.description_;
		}
		set {
			this.description_ = value;
		}
	}

	public bool isStock {
		get {
			return this.isStock_;
		}
		set {
			this.isStock_ = value;
		}
	}

	public int stockId {
		get {
			return this.stockId_;
		}
		set {
			this.stockId_ = value;
		}
	}

	public int counts {
		get {
			return this.counts_;
		}
		set {
			this.counts_ = value;
		}
	}

	public List<WorkoutExercise> exercises {
		get {
			return this.exercises_;
		}
	}

	// constructors
	public WorkoutSession ( ) {
		// Created once, with no setter, so the list is never null and callers fill it in place.
		this.exercises_ = new List<WorkoutExercise>();
	}
}
