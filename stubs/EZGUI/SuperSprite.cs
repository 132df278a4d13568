// Stand-in for EZ GUI's SuperSprite: a sprite of several animations that keeps the current
// animation name and its play state ("playing", "paused").
using UnityEngine;

public class SuperSprite : MonoBehaviour {
	// host side: read by the player's show
	public string animName = string.Empty;
	public string animState = "stopped";

	public void PlayAnim(string name) {
		animName = name;
		animState = "playing";
	}

	public void PauseAnim() {
		animState = "paused";
	}

	public void UnpauseAnim() {
		animState = "playing";
	}
}
