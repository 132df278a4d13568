/*
 * Switches the main menu between six panels so that one at a time is active, starting with
 * courses. Each didSelect handler passes a page name to activatePage. activatePage hides the
 * previous panel, shows the new one, broadcasts panelDidBecomeInactive and panelDidBecomeActive to
 * them, and moves the selIndicator marker to the matching button.
 */
using UnityEngine;

public class MenuSelectorController : MonoBehaviour {
	
	public UIButton coursesButton;
	public UIPanel coursesPanel;
	
	public UIButton logButton;
	public UIPanel logPanel;
	
	public UIButton musicButton;
	public UIPanel musicPanel;
	
	public UIButton communityButton;
	public UIPanel communityPanel;
	
	public UIButton infoButton;
	public UIPanel infoPanel;
	
	public UIButton accountButton;
	public UIPanel accountPanel;
	
	/// <summary>
	/// Both colors are copied from the courses button with alpha set to 0, so every button gets the
	/// same transparent tint and only selIndicator marks the selected page.
	/// </summary>
	private Color activeColor_;
	private Color inactiveColor_;
	
	/// <summary>
	/// Null until the first activatePage call; after that it always holds one of the six panels.
	/// </summary>
	private UIPanel activePanel_;
	
	public void Start()
	{
		activePanel_ =  null;
		activeColor_ = coursesButton.renderer.material.color;
		inactiveColor_ = coursesButton.renderer.material.color;
		activeColor_.a = inactiveColor_.a = .0f;
			
		// All panels start hidden, so activatePage("courses") leaves only that panel visible.
		coursesPanel.gameObject.SetActiveRecursively(false);
		communityPanel.gameObject.SetActiveRecursively(false);
		logPanel.gameObject.SetActiveRecursively(false);
		
		musicPanel.gameObject.SetActiveRecursively(false);
		infoPanel.gameObject.SetActiveRecursively(false);
		accountPanel.gameObject.SetActiveRecursively(false);
		
		activatePage("courses");
	}
	/// <summary>
	/// Unknown names return null, which activatePage treats as no change.
	/// </summary>
	private UIPanel panelForPage(string page)
	{
		UIPanel retPanel = null;
		if(page == "courses" )
		{
			retPanel =  coursesPanel;
		}
		else if (page == "log")
		{
			retPanel = logPanel;
		}
		else if(page == "music")
		{
			retPanel = musicPanel;
		} 
		else if(page == "community")
		{
			retPanel = communityPanel;
		} 
		else if(page == "info")
		{
			retPanel = infoPanel;
		}
		else if(page == "account")
		{
			retPanel = accountPanel;
		}
		return retPanel;
	}
	
	private void menuWillDisappear()
	{
		// Returns the menu to courses; for example, from music, the music panel is hidden and
		// courses is shown.
		activatePage("courses");
	}
	public void fadeOutDidComplete(UIPanel panel)
	{
		// Ends a fade by deactivating the panel and all its children.
		panel.gameObject.SetActiveRecursively(false);
	}
	private void activatePage(string page)
	{
		UIPanel panelWithPage = panelForPage(page);
		// A page with no panel, such as "sessions", leaves the current page shown.
		if(activePanel_ != panelWithPage && panelWithPage != null)
		{
			if(activePanel_ != null)
			{	
				// The outgoing panel is notified while it is still active, and the incoming one
				// only after activation; DontRequireReceiver skips children without a handler.
				activePanel_.gameObject.BroadcastMessage("panelDidBecomeInactive", activePanel_, SendMessageOptions.DontRequireReceiver);
				activePanel_.gameObject.SetActiveRecursively(false);
			}
			
			activePanel_ = panelWithPage;
			activePanel_.gameObject.SetActiveRecursively(true);
			activePanel_.gameObject.BroadcastMessage("panelDidBecomeActive", activePanel_, SendMessageOptions.DontRequireReceiver);	
			
			// All six buttons are updated every time; only the button matching page shows its
			// selIndicator child, and every button needs one.
			coursesButton.renderer.material.color = page == "courses" ? activeColor_ : inactiveColor_; 
			coursesButton.transform.FindChild("selIndicator").gameObject.SetActiveRecursively(page == "courses" ? true : false);
			
			logButton.renderer.material.color = page == "log" ? activeColor_ : inactiveColor_;
			logButton.transform.FindChild("selIndicator").gameObject.SetActiveRecursively(page == "log" ? true : false);
			
			
			musicButton.renderer.material.color = page == "music" ? activeColor_ : inactiveColor_; 
			musicButton.transform.FindChild("selIndicator").gameObject.SetActiveRecursively(page == "music" ? true : false);
			
			communityButton.renderer.material.color = page == "community" ? activeColor_ : inactiveColor_; 
			communityButton.transform.FindChild("selIndicator").gameObject.SetActiveRecursively(page == "community" ? true : false);
			
			infoButton.renderer.material.color = page == "info" ? activeColor_ : inactiveColor_; 
			infoButton.transform.FindChild("selIndicator").gameObject.SetActiveRecursively(page == "info" ? true : false);
			
			accountButton.renderer.material.color = page == "account" ? activeColor_ : inactiveColor_; 
			accountButton.transform.FindChild("selIndicator").gameObject.SetActiveRecursively(page == "account" ? true : false);		
		}
		
	}
	public void didSelectCourses()
	{
		activatePage("courses");
	}
	public void didSelectSessions()
	{
		activatePage("sessions");
	}
	public void didSelectLog()
	{
		activatePage("log");
	}
	public void didSelectMusic()
	{
		activatePage("music");
	}
	
	public void didSelectCommunity()
	{
		activatePage("community");
	}
	public void didSelectInfo()
	{
		activatePage("info");
	}
	
	public void didSelectAccount()
	{
		activatePage("account");
	}
}
