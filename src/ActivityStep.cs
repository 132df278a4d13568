/// <summary>
/// Abstract WorkoutStep subtype that adds no members of its own.
/// </summary>
public abstract class ActivityStep : WorkoutStep {
  
}
