// Stand-in for EZ GUI's UISlider: keeps its value within 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour {
	float value_;
	public float Value {
		get { return value_; }
		set { value_ = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
