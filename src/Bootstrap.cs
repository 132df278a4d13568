/*
 * Runs at launch to show a remote image to registered devices at most once a day, or whenever the
 * start is forced. Afterwards it either logs in with the stored credentials or reveals the login
 * panel on a first run. startApp makes the decision, and closeAddTapped is the shared continuation
 * that hides the image and moves on to login.
 */
using UnityEngine;
using System.Text;

public class Bootstrap : MonoBehaviour
{	
	private const string appName = "universal_breathing";
	public GameObject remoteMessaging;
	public GameObject loginPanel;
	public ClientServerAPI clientServerAPI;
	public LanguagePack[] languages;
	private bool licenseCheck_ = false;
	private bool isGenuine_ = true;
	private bool timeOutWWW = false;
	private float timeSpentOnWWW = 0.0f;
	private WWW www;
	bool IS_FREE_VERSION;
	
	void Awake()
	{
		// Lite mode decides which link didSelectSplash opens.
		IS_FREE_VERSION = (ApplicationController.staticAppFeatureMode == AppFeatureMode.lite);
		Application.targetFrameRate = 60;
		
		LanguagePack lang = languages[languageIndexFromName(UserOptionsManager.sharedManager.language)];
	}
	
	void Start()
	{
		// Starting with two or more fingers on the screen forces the image regardless of the daily
		// limit.
		StartCoroutine(startApp((Input.touchCount > 1) ? true : false));
	}
	
	void FixedUpdate()
	{
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) 
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) 
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}
	
	System.Collections.IEnumerator startApp(bool forceAd)
	{
		System.DateTime now = System.DateTime.UtcNow;
		// The default date lies far in the past, so a first run always counts as due. The date is
		// written and read in the invariant culture, so a change of locale between runs reads it.
		System.DateTime last = System.DateTime.Parse(PlayerPrefs.GetString("last_ad_date_" + appName,"1/1/2011"), System.Globalization.CultureInfo.InvariantCulture);
		
		System.TimeSpan span = now - last;
		
		// Shown at most once per day unless forced. Example: a last date 23 hours ago gives
		// TotalDays below 1, so no image is fetched.
		if((forceAd) || (span.TotalDays >= 1))
		{
			// Don't show ad if device not registered
			if(PlayerPrefs.GetString("login_info",string.Empty) != string.Empty)
			{
				// If the stored login JSON has an organization with a non-empty name, the type
				// becomes org and the escaped name is added to the query.
				System.Collections.Generic.Dictionary<string,object> loginInfo = JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string,object>>(PlayerPrefs.GetString("login_info",string.Empty));
				
				string typeAndOrg = "sub";
				if(loginInfo.ContainsKey("organization"))
				{
					System.Collections.Generic.Dictionary<string,object> organizationDict = (System.Collections.Generic.Dictionary<string,object>)loginInfo["organization"];
					if((organizationDict.ContainsKey("name")) && ((organizationDict["name"] as string) != string.Empty))
					{
						typeAndOrg = "org&org=" + System.Uri.EscapeDataString(System.Convert.ToString(organizationDict["name"]));
					}
				}
				
				string url = "http://www.seltadex.example/mobile/ads/image.php?app=" + appName.Replace("_","-") + "&device=pc&type=" + typeAndOrg + "&cachebuster=" + now.Ticks;
				
				if(url.Length > 0)
				{
					www = new WWW(url);
					timeSpentOnWWW = 0.0f;
					
					// Max wait time until cancel pulling down image
					while((timeSpentOnWWW < 2.0f) && (!www.isDone))
					{
						timeSpentOnWWW += Time.deltaTime;
						yield return 1;
					}
					
					// The fetch counts only if it finished within the window, has no error, is not
					// an HTML page and is not an error image. The date is saved only in that case,
					// so a failed fetch is tried again on the next run.
					if((timeSpentOnWWW < 1.99f) && (www.isDone) && (www.error == null) && (!www.text.Contains(("<html>"))) && (!isErrorImage(www.texture)))
					{
						remoteMessaging.SetActive(true);
						remoteMessaging.renderer.material.mainTexture = www.texture;
						
						PlayerPrefs.SetString("last_ad_date_" + appName,System.DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
					else
					{
						// On any failure the image is skipped and login follows at once.
						closeAddTapped();
					}
				}
			}
			else
			{
				if(PlayerPrefs.GetString("login_info",string.Empty) == string.Empty) // Should be just one time
				{
					GameObject.Find("hider").SetActive(false);

					loginPanel.GetComponent<LoginPanelController>().enableAllChildren();
					loginPanel.transform.FindChild("errorText").gameObject.SetActiveRecursively(false);
				}
				else
				{
					closeAddTapped();
				}
			}
		}
		else
		{
			// When no image is due, a first run shows the login panel, and otherwise the stored
			// credentials are used to log in.
			if(PlayerPrefs.GetString("login_info",string.Empty) == string.Empty) // Should be just one time
			{
				GameObject.Find("hider").SetActive(false);

				loginPanel.GetComponent<LoginPanelController>().enableAllChildren();
				loginPanel.transform.FindChild("errorText").gameObject.SetActiveRecursively(false);
			}
			else
			{
				closeAddTapped();
			}
		}
		
		// Written in the current culture's format, unlike the ad date.
		PlayerPrefs.SetString("last_run_date_" + appName,System.DateTime.UtcNow.ToString());
		
		yield return  0;
	}

	private void closeAddTapped()
	{
		// Hides the image, then signs in with the saved credentials if login info is stored, or
		// else reveals the login panel.
		remoteMessaging.SetActive(false);
		if(PlayerPrefs.GetString("login_info",string.Empty) != string.Empty)
		{
			loginPanel.GetComponent<LoginPanelController>().login(clientServerAPI.getUsername(),clientServerAPI.getPassword());
		}
		else
		{
			GameObject.Find("hider").SetActive(false);
			
			loginPanel.GetComponent<LoginPanelController>().enableAllChildren();
			loginPanel.transform.FindChild("errorText").gameObject.SetActiveRecursively(false);
		}
	}
	
	public void goToApp ()
	{
		// Loads the scene at build index 1.
		Application.LoadLevel(1);
	}

	public static bool isErrorImage(Texture tex)
    {
        // protect against exceptions if we are null
        if ( !tex )
            return false;

        // A null texture counts as not an error; an unnamed texture of 8 by 8 pixels is treated as
        // a failed download.
        return (tex.name == string.Empty && tex.height == 8 && tex.width == 8);
    }
	
	public void didSelectSplash() {
		// Lite and full builds open different links.
		if(IS_FREE_VERSION)
		{
			Application.OpenURL("http://Ez.com/we8d");
		}
		else
		{
			Application.OpenURL("http://Ez.com/mx7x");
		}
	}
	
	private int languageIndexFromName(string nm)
	{
		int result = -1;
		// First-match search; returns -1 when the name is unknown.
		for(int i = 0; ((result == -1) && (i < languages.Length)); i ++)
		{
			if(languages[i].languageName == nm)
			{
				result = i;
			}
		}
		return result;
	}
}
