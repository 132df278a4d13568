// Stand-in for EZ GUI's UIPanel and UIPanelManager.SHOW_MODE: a transition brings the panel in
// (activates it) or dismisses it (deactivates it); its children keep their own flags.
using UnityEngine;

public static class UIPanelManager {
	public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack }
}

public class UIPanel : MonoBehaviour {
	public void StartTransition(UIPanelManager.SHOW_MODE mode) {
		bool bringIn = mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack;
		gameObject.SetActive(bringIn);
	}
}
