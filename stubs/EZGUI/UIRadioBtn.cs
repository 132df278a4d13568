// Stand-in for EZ GUI's UIRadioBtn: keeps whether it is selected.
using UnityEngine;

public class UIRadioBtn : MonoBehaviour {
	public bool Value;
}
