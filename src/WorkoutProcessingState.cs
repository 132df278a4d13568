/// <summary>
/// The state of the WorkoutProcessor.
/// </summary>
public enum WorkoutProcessingState {
	idle,
	inprocess,
	paused
}
