using UnityEngine;

/// <summary>
/// Runs a workout in time. ApplicationController adds it to the Application object and sets
/// notificationTarget. Each exercise runs its steps in order, repetitions times; after an exercise
/// with a pause, and before the next one, a DelayTransitionStep of pauseDuration seconds runs.
/// Progress goes to notificationTarget; workoutDidEnd and workoutDidComplete go to its own object.
/// </summary>
public class WorkoutProcessor : MonoBehaviour {

	public GameObject notificationTarget;

	private WorkoutProcessingState processingState_ = WorkoutProcessingState.idle;
	private Workout workout_;
	private int exerciseIdx_;
	private int repetition_;
	private int stepIdx_;
	private WorkoutStep step_;			// the running step, the pause between exercises included
	private bool betweenExercises_;		// step_ is the pause after an exercise
	private float stepTime_;			// seconds into step_
	private float cycleTime_;			// seconds into the current cycle
	private float elapsedTime_;			// seconds since begin, user pauses left out
	private bool cycleDidEnd_;			// a cycle's end was the last progress sent this frame
	private ActivityProgressNotificationData progressData_ = new ActivityProgressNotificationData();

	// accessors
	public WorkoutProcessingState processingState {
		get {
			return this.processingState_;
		}
	}

	private WorkoutExercise exercise {
		get {
			return this.workout_.session.exercises[this.exerciseIdx_];
		}
	}

	#region unity lifecycle
	void Update () {
		if ( this.processingState_ == WorkoutProcessingState.inprocess ) {
			this.advance(Time.deltaTime);
		}
	}
	#endregion

	public void begin ( Workout workout ) {
		this.workout_ = workout;
		this.elapsedTime_ = 0;
		this.processingState_ = WorkoutProcessingState.inprocess;
		notificationTarget.BroadcastMessage("workoutDidBegin", this.workout_, SendMessageOptions.DontRequireReceiver);
		this.beginExercise(0);
	}

	public void pause ( ) {
		this.processingState_ = WorkoutProcessingState.paused;
		this.step_.stepWillPause(notificationTarget);
		this.step_.stepDidPause(notificationTarget);
		notificationTarget.BroadcastMessage("workoutDidPause", this.workout_, SendMessageOptions.DontRequireReceiver);
	}

	public void resume ( ) {
		this.processingState_ = WorkoutProcessingState.inprocess;
		notificationTarget.BroadcastMessage("workoutDidResume", this.workout_, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Stops at once, without the step hooks.
	/// </summary>
	public void end ( ) {
		this.processingState_ = WorkoutProcessingState.idle;
		gameObject.SendMessage("workoutDidEnd", this.workout_, SendMessageOptions.DontRequireReceiver);
	}

	// move on by dt seconds; a long frame passes through every step in order
	private void advance ( float dt ) {
		float remaining = dt;
		while ( this.processingState_ == WorkoutProcessingState.inprocess ) {
			float left = this.step_.duration - this.stepTime_;
			if ( remaining < left ) {
				this.stepTime_ += remaining;
				this.passTime(remaining);
				this.stepProgress();
				break;
			}
			this.stepTime_ = this.step_.duration;
			this.passTime(left);
			remaining -= left;
			this.stepProgress();
			this.endStep();
			if ( remaining <= 0 ) {
				break;
			}
		}
		if ( this.processingState_ != WorkoutProcessingState.inprocess ) {
			return;
		}
		if ( this.betweenExercises_ ) {
			notificationTarget.BroadcastMessage("pauseBetweenExerciseDidProgress", this.step_.duration - this.stepTime_, SendMessageOptions.DontRequireReceiver);
		} else if ( ! this.cycleDidEnd_ ) {
			float cycle = this.exercise.duration();
			this.workoutProgress(cycle > 0 ? this.cycleTime_ / cycle : 1f);
		}
	}

	private void passTime ( float t ) {
		this.elapsedTime_ += t;
		if ( ! this.betweenExercises_ ) {
			this.cycleTime_ += t;
		}
		if ( t > 0 ) {
			this.cycleDidEnd_ = false;
		}
	}

	private void stepProgress ( ) {
		float cycle = this.exercise.duration();
		this.step_.stepDidProgress(notificationTarget,
			this.stepTime_,
			this.step_.duration > 0 ? this.stepTime_ / this.step_.duration : 1f,
			this.cycleTime_,
			cycle > 0 ? this.cycleTime_ / cycle : 1f);
	}

	private void workoutProgress ( float percentExerciseComplete ) {
		float total = this.workout_.duration();
		this.progressData_.elapsedTime = this.elapsedTime_;
		this.progressData_.percentComplete = total > 0 ? this.elapsedTime_ / total : 1f;
		this.progressData_.elapsedExerciseTime = this.cycleTime_;
		this.progressData_.percentExerciseComplete = percentExerciseComplete;
		notificationTarget.BroadcastMessage("workoutDidProgress", this.progressData_, SendMessageOptions.DontRequireReceiver);
	}

	private void beginExercise ( int idx ) {
		this.exerciseIdx_ = idx;
		this.betweenExercises_ = false;
		if ( this.exerciseIdx_ >= this.workout_.session.exercises.Count ) {
			this.finish();
			return;
		}
		notificationTarget.BroadcastMessage("workoutExerciseDidBegin", this.exercise, SendMessageOptions.DontRequireReceiver);
		this.beginRepetition(1);
	}

	private void beginRepetition ( int rep ) {
		this.repetition_ = rep;
		this.cycleTime_ = 0;
		notificationTarget.BroadcastMessage("workoutExerciseRepetitionDidChange", this.repetition_, SendMessageOptions.DontRequireReceiver);
		this.beginStep(0);
	}

	private void beginStep ( int idx ) {
		this.stepIdx_ = idx;
		if ( this.stepIdx_ >= this.exercise.steps.Count ) {
			this.endCycle();
			return;
		}
		this.startStep(this.exercise.steps[this.stepIdx_]);
	}

	private void startStep ( WorkoutStep step ) {
		this.step_ = step;
		this.stepTime_ = 0;
		this.step_.stepWillBegin(notificationTarget);
		this.step_.stepDidBegin(notificationTarget);
	}

	private void endStep ( ) {
		this.step_.stepWillEnd(notificationTarget);
		this.step_.stepDidEnd(notificationTarget);
		if ( this.betweenExercises_ ) {
			this.beginExercise(this.exerciseIdx_ + 1);
		} else {
			this.beginStep(this.stepIdx_ + 1);
		}
	}

	// a cycle's end reports exactly 1, once
	private void endCycle ( ) {
		this.workoutProgress(1f);
		this.cycleDidEnd_ = true;
		if ( this.repetition_ < this.exercise.repetitions ) {
			this.beginRepetition(this.repetition_ + 1);
		} else {
			this.endExercise();
		}
	}

	private void endExercise ( ) {
		notificationTarget.BroadcastMessage("workoutExerciseDidEnd", this.exercise, SendMessageOptions.DontRequireReceiver);
		if ( this.exerciseIdx_ < this.workout_.session.exercises.Count - 1 && this.exercise.pauseDuration > 0 ) {
			this.betweenExercises_ = true;
			this.startStep(new DelayTransitionStep(this.exercise.pauseDuration));
		} else {
			this.beginExercise(this.exerciseIdx_ + 1);
		}
	}

	private void finish ( ) {
		this.processingState_ = WorkoutProcessingState.idle;
		gameObject.SendMessage("workoutDidEnd", this.workout_, SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("workoutDidComplete", this.workout_, SendMessageOptions.DontRequireReceiver);
	}
}
