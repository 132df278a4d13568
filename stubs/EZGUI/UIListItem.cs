// Stand-in for EZ GUI's UIListItem and UIListButton: an entry of a scroll list that keeps its text
// and data; a button entry runs its value-changed delegates when tapped.
using System.Collections.Generic;
using UnityEngine;

public class UIListItem : MonoBehaviour, IUIObject {
	public object Data;

	string text_ = string.Empty;
	public string Text {
		get { return text_; }
		set { text_ = value; }
	}

	List<EZValueChangedDelegate> valueChanged_ = new List<EZValueChangedDelegate>();

	public void AddValueChangedDelegate(EZValueChangedDelegate del) {
		valueChanged_.Add(del);
	}

	// host side: the player's `click` command
	public void Click() {
		foreach (EZValueChangedDelegate del in valueChanged_.ToArray()) {
			del(this);
		}
	}
}

public class UIListButton : UIListItem {
}
