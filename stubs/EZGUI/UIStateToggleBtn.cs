// Stand-in for EZ GUI's UIStateToggleBtn: keeps the name of the state it was set to.
using UnityEngine;

public class UIStateToggleBtn : MonoBehaviour {
	public string stateName = string.Empty; // host side: read by the player's show

	public void SetToggleState(string state) {
		stateName = state;
	}
}
