// Stand-in for EZ GUI's SpriteText: a text label that keeps its text, colour and character size.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	public Color color = new Color(1f, 1f, 1f, 1f);
	public float characterSize = 1f; // host side: read by the player's show

	string text_ = string.Empty;
	public string Text {
		get { return text_; }
		set { text_ = value; }
	}

	public void SetCharacterSize(float size) {
		characterSize = size;
	}
}
