/// <summary>
/// The parts of the courses screen to redraw; tested with &amp;.
/// </summary>
[System.Flags]
public enum UpdateVisualsDescriptor {
	session = 1,
	exercise = 2,
	pie = 4,
	duration = 8,
	difficulty = 16,
	all = session | exercise | pie | duration | difficulty
}
