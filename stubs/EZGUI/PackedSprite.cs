// Stand-in for EZ GUI's PackedSprite: an animated sprite that keeps its animation name, play state
// ("playing", "reverse", "paused", "stopped"), frame, frame rate, size and colour.
using UnityEngine;

public class PackedSprite : MonoBehaviour {
	// The sprite's colour is the one it is drawn in: its renderer's material colour.
	public Color color {
		get { return renderer != null ? renderer.material.color : color_; }
		set { if (renderer != null) renderer.material.color = value; else color_ = value; }
	}
	Color color_ = new Color(1f, 1f, 1f, 1f);

	// host side: read by the player's show
	public string animName = string.Empty;
	public string animState = "stopped";
	public int frame;
	public float framerate;
	public float width, height;

	public void PlayAnim(string name) {
		animName = name;
		animState = "playing";
	}

	public void PlayAnimInReverse(string name) {
		animName = name;
		animState = "reverse";
	}

	public void PauseAnim() {
		animState = "paused";
	}

	public void StopAnim() {
		animState = "stopped";
	}

	public void SetCurFrame(int index) {
		frame = index;
	}

	public void SetFramerate(float fps) {
		framerate = fps;
	}

	public void SetSize(float w, float h) {
		width = w;
		height = h;
	}
}
