/// <summary>
/// Shared factory for workouts.
/// </summary>
public class WorkoutManager {

	// implement singleton
	private static readonly WorkoutManager _sharedInstance = new WorkoutManager();

	// accessors
	public static WorkoutManager sharedManager {
		get {
			return _sharedInstance;
		}
	}

	public Workout createWorkout ( WorkoutSession session, WorkoutOptions options ) {
		return new Workout(session, options);
	}
}
