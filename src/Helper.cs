using UnityEngine;

public static class Helper {

	/// <summary>
	/// The skin's dial colour for the step's breathing phase. Other steps (pauses, chimes) get the
	/// renderers' clear colour, so they show nothing.
	/// </summary>
	public static Color colorForActivity(AppSkin skin, WorkoutStep step) {
		if (step is InhaleActivity) {
			return skin.dialInhaleColor;
		}
		if (step is InhaleRetainActivity) {
			return skin.dialInhaleRetainColor;
		}
		if (step is ExhaleActivity) {
			return skin.dialExhaleColor;
		}
		if (step is ExhaleRetainActivity) {
			return skin.dialExhaleRetainColor;
		}
		return new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
}
