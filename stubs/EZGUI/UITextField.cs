// Stand-in for EZ GUI's UITextField: keeps its text, and after each typed character calls the
// handler the scene names (a script and a method taking the field as IUIObject).
using System.Reflection;
using UnityEngine;

public class UITextField : MonoBehaviour, IUIObject {
	public bool controlIsEnabled = true;
	public MonoBehaviour scriptWithMethodToInvoke; // set by the scene
	public string methodToInvoke;                  // set by the scene
	public bool hasFocus;                          // host side: read by the player's show

	string text_ = string.Empty;
	public string Text {
		get { return text_; }
		set { text_ = value; }
	}

	public void GotFocus() {
		hasFocus = true;
	}

	// host side: the player's `type` command, one character at a time
	public void TypeCharacter(char c) {
		Text = Text + c;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke)) {
			MethodInfo m = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m.Invoke(scriptWithMethodToInvoke, new object[] { this });
		}
	}
}
