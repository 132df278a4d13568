/*
 * Base for one timed step of a breathing exercise. It holds a per-instance Guid, a name, an
 * integer ratio and a duration in seconds, and makes subclasses implement begin, pause, end and
 * progress hooks that each receive a notification target.
 */
using UnityEngine;
using System;

/* A discrete step in the workout */
public abstract class WorkoutStep {
	private Guid guid_;
	private float duration_;
	private int ratio_;
	private string name_;

	private ActivityProgressNotificationData progressNotificationData_;
	
	// accessors
	public Guid guid {
		get {
			return this.guid_;
		}
	}

	public float duration {
		get {
			return this.duration_;
		}
		set {
			this.duration_ = value;
		}
	}
	
	public string name {
		get {
			return this.name_;
		}
		set {
			this.name_ = value;
		}
	}

	/// <summary>
	/// ratio is the stored relative length. WorkoutSessionLibrary derives duration from it (ratio ×
	/// 1.25 when loading custom sessions) and persists only ratio.
	/// </summary>
	public int ratio {
		get {
			return this.ratio_;
		}
		set {
			this.ratio_ = value;
		}
	}
	
	public ActivityProgressNotificationData progressNotificationData {
		get {
			return this.progressNotificationData_;
		}
	}
	
	public abstract void stepWillBegin ( GameObject notificationTarget );
	public abstract void stepDidBegin ( GameObject notificationTarget );
	public abstract void stepWillPause ( GameObject notificationTarget );
	public abstract void stepDidPause ( GameObject notificationTarget );
	public abstract void stepWillEnd ( GameObject notificationTarget );
	public abstract void stepDidEnd ( GameObject notificationTarget );
	
	public abstract void stepDidProgress( GameObject notificationTarget,
	 float inProcessTime,
	 float inProcessPercentage,
	 float inProcessExerciseTime,
	 float inProcessExercisePercentage);

	// constructors
	public WorkoutStep ( ) {
		// Each step gets a fresh Guid, so steps with equal values still differ by guid; the
		// default is ratio 1 with zero duration.
		this.guid_ = System.Guid.NewGuid();
		this.ratio = 1;
		this.duration = 0;
		this.name = "workoutStep: no name"; //inhale exhale, rest, etc
		this.progressNotificationData_ = new ActivityProgressNotificationData();
	}
	
	public WorkoutStep ( string n, float d, int r ) {
		this.guid_ = System.Guid.NewGuid();
		this.duration = d;
		this.name = n;
		this.ratio = r;
		this.progressNotificationData_ = new ActivityProgressNotificationData();
	}
	
}
