// Stand-in for EZ GUI's UIProgressBar: keeps its value and whether it is hidden.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	public float Value;
	public bool hidden; // host side: read by the player's show

	public void Hide(bool hide) {
		hidden = hide;
	}
}
