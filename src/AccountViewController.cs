/*
 * Shows the account panel's email and localized logout labels when the panel becomes active or the
 * language changes, and runs the logout sequence.
 */
using UnityEngine;

public class AccountViewController : MonoBehaviour {
	
	public SpriteText accountLine;
	public SpriteText logoutText;
	public SpriteText loggedAsText;
	
	void Start () {
	
	}
	
	void logoutWasPressed () {
		// Logs out on the server, clears the saved login info and the session library, then
		// reloads scene 0. The library is a static singleton that outlives the reload, so it has
		// to be cleared here.
		GameObject.Find("Application").GetComponent<ApplicationController>().clientServerAPI.logout();
		PlayerPrefs.SetString("login_info", string.Empty);
		WorkoutSessionLibrary.sharedManager.clearForLogout();
		Application.LoadLevel(0);
	}
	
	void languageDidChange ( LanguagePack activeLanguage ) {
		this.logoutText.Text = activeLanguage.logout;
		this.loggedAsText.Text = activeLanguage.loggedInAs;
	}
	
	// panel delegate method
	public void panelDidBecomeActive ( UIPanel panel ) {
		LanguagePack useLanguagePack;
		ApplicationController localAppCont = GameObject.Find("Application").GetComponent<ApplicationController>();
		
		useLanguagePack = localAppCont.activeLanguage;
		accountLine.Text = localAppCont.getEmail();
		this.logoutText.Text = useLanguagePack.logout;
		this.loggedAsText.Text = useLanguagePack.loggedInAs;
	}
}
