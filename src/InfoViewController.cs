/*
 * Drives an info screen of seven panels chosen by toggle buttons. One panel is shown at a time;
 * its selector is set to Active and the others to Normal. When the screen becomes active, page
 * text is rebuilt from the active language pack only if the language differs from the one last
 * recorded, and each text is word-wrapped into list rows; otherwise the video page is shown at
 * once. The blog panel is filled on demand by an RSS request whose success or error callback
 * replaces its list. FixedUpdate dims the scroll arrows of the shown panel at either end of its
 * list, and the scroll buttons move the list in fixed steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoViewController : MonoBehaviour {

	/// <summary>
	/// Step added to or taken from the list's ScrollPosition on each scroll button press; by the
	/// checks in FixedUpdate, 0 is the end where the up arrow dims and 1 the end where the down
	/// arrow dims.
	/// </summary>
	private const float SCROLLDISTANCE  = 0.07f;
	
	public UIPanel videoPanel;
	public UIPanel pranayamaPanel;
	public UIPanel breathingPanel;
	public UIPanel exercisesPanel;
	public UIPanel musicPanel;
	public UIPanel animationPanel;
	public UIPanel blogPanel;
	
	public UIStateToggleBtn videoSelector; 
	public UIStateToggleBtn pranayamaSelector;
	public UIStateToggleBtn breathingSelector;
	public UIStateToggleBtn exercisesSelector;
	public UIStateToggleBtn musicSelector;
	public UIStateToggleBtn animationSelector;
	public UIStateToggleBtn blogSelector;
	
	public SpriteText versionInfo;
	public SpriteText demoText;
	
	public GameObject stringItemPrefab;
	public GameObject buttonItemPrefab;
	
	public GameObject loadingSprite;
	
	/// <summary>
	/// The panel currently shown, or null before the first activatePage; FixedUpdate and the scroll
	/// handlers read it.
	/// </summary>
	UIPanel activePanel_;
	/// <summary>
	/// Name of the language whose texts were last built into the pages; panelDidBecomeActive
	/// compares it with the active language to decide whether to rebuild.
	/// </summary>
	string lastLanguage_;
	/// <summary>
	/// Blog entries from the last feed result, or a single error entry after a failed fetch; empty
	/// means the feed still has to be fetched.
	/// </summary>
	List<Dictionary<string,string>> blogPosts;
	
	public void Start() {
		activePanel_ = null;
		// Because the current language is recorded here, the first panelDidBecomeActive rebuilds
		// page text only if the language has changed in between.
		lastLanguage_ = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.languageName;
		// All panels start hidden; activatePage shows one of them later.
		videoPanel.gameObject.SetActive(false);
		pranayamaPanel.gameObject.SetActiveRecursively(false);
		breathingPanel.gameObject.SetActiveRecursively(false);
		exercisesPanel.gameObject.SetActiveRecursively(false);
		musicPanel.gameObject.SetActiveRecursively(false);
		animationPanel.gameObject.SetActiveRecursively(false);
		blogPanel.gameObject.SetActiveRecursively(false);
		blogPosts = new List<Dictionary<string,string>>();
	}
	
	public void FixedUpdate() {
		// The video panel is left out. Every other panel is expected to have scrollUpButton,
		// scrollDownButton and TextScroller children, which are looked up by name on each tick.
		if (activePanel_ != null && activePanel_ != videoPanel) {
			UIButton up = activePanel_.transform.FindChild("scrollUpButton").GetComponent<UIButton>();
			UIButton down = activePanel_.transform.FindChild("scrollDownButton").GetComponent<UIButton>();
			UIScrollList list = activePanel_.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
			Color upColor = up.renderer.material.color;
			Color downColor = down.renderer.material.color;
			
			// Alpha 0.2 marks the arrow that cannot move further: at position 0 the up arrow dims,
			// at 1 or beyond the down arrow dims, and between them both show at 0.6. Scrolling may
			// overshoot to -0.05 or 1.05, and the first and last branches cover those values too.
			if (list.ScrollPosition <= 0) {
				upColor.a = 0.2f;
				downColor.a = 0.6f;
			} else if (list.ScrollPosition > 0 && list.ScrollPosition < 1) {
				upColor.a = 0.6f;
				downColor.a = 0.6f;
			} else { // >= 1
				upColor.a = 0.6f;
				downColor.a = 0.2f;
			}
			up.SetColor(upColor);
			down.SetColor(downColor);
		}
	}
	
	/// <summary>
	/// Returns null for any name not listed, e.g. "custom", and activatePage then leaves the
	/// current page as it is.
	/// </summary>
	UIPanel panelForPage(string page) {
		UIPanel panel = null;
		if (page == "video") {
			panel = videoPanel;
		} else if (page == "pranayama") {
			panel = pranayamaPanel;
		} else if (page == "breathing") {
			panel = breathingPanel;
		} else if (page == "exercises") {
			panel = exercisesPanel;
		} else if (page == "music") {
			panel = musicPanel;
		} else if (page == "animation") {
			panel = animationPanel;
		} else if (page == "blog") {
			panel = blogPanel;
		}
		return panel;
	}
	
	/// <summary>
	/// Coroutine that rebuilds every text page. It hides the video panel and the selectors and
	/// shows the loading sprite, then yields one frame so that state is on screen before the pages
	/// are built synchronously. Afterwards it restores the selectors and shows the video page.
	/// </summary>
	IEnumerator initPageText() {
		videoPanel.gameObject.SetActive(false);
		loadingSprite.SetActive(true);
		transform.FindChild("selectors").gameObject.SetActive(false);
		yield return 0;
		initPranayamaPage();
		initBreathingPage();
		initExercisesPage();
		initMusicPage();
		initAnimationPage();
		// initBlogPage only empties the blog list and blogPosts, so the feed is fetched again on
		// the next blog selection.
		initBlogPage();
		yield return 0;
		transform.FindChild("selectors").gameObject.SetActive(true);
		loadingSprite.SetActive(false);
		activatePage("video");
		yield return 0;
	}
	
	/// <summary>
	/// Switching panels hides the previous one recursively. The target is shown again even when it
	/// is already active, because panelDidBecomeActive hides every panel before calling here.
	/// </summary>
	void activatePage(string page) {
		UIPanel panel = panelForPage(page);
		if (panel == null) {
			return;
		}
		if (activePanel_ != panel) {
			if (activePanel_ != null) {
				activePanel_.gameObject.SetActiveRecursively(false);
			}
			activePanel_ = panel;
		}
		panel.gameObject.SetActiveRecursively(true);
		// Exactly one selector ends up Active for a listed page name.
		videoSelector.SetToggleState(page == "video" ? "Active" : "Normal");
		pranayamaSelector.SetToggleState(page == "pranayama" ? "Active" : "Normal");
		breathingSelector.SetToggleState(page == "breathing" ? "Active" : "Normal");
		exercisesSelector.SetToggleState(page == "exercises" ? "Active" : "Normal");
		musicSelector.SetToggleState(page == "music" ? "Active" : "Normal");
		animationSelector.SetToggleState(page == "animation" ? "Active" : "Normal");
		blogSelector.SetToggleState(page == "blog" ? "Active" : "Normal");
	}
	
	/// <summary>
	/// Hides every page first. If the language changed, it starts initPageText, which shows the
	/// video page once the text is built; otherwise it shows the video page right away. The panel
	/// argument is not read.
	/// </summary>
	public void panelDidBecomeActive(UIPanel panel) {
		LanguagePack languagePack = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		videoPanel.gameObject.SetActive(false);
		pranayamaPanel.gameObject.SetActiveRecursively(false);
		breathingPanel.gameObject.SetActiveRecursively(false);
		exercisesPanel.gameObject.SetActiveRecursively(false);
		musicPanel.gameObject.SetActiveRecursively(false);
		animationPanel.gameObject.SetActiveRecursively(false);
		blogPanel.gameObject.SetActiveRecursively(false);
		if (lastLanguage_ != languagePack.languageName) {
			lastLanguage_ = languagePack.languageName;
			StartCoroutine(initPageText());
		} else if (lastLanguage_ == languagePack.languageName) {
			transform.FindChild("selectors").gameObject.SetActive(true);
			loadingSprite.SetActive(false);
			activatePage("video");
		}
		// The version label and demo text are set on every activation, whether or not the pages
		// are rebuilt.
		versionInfo.Text = "v: " + ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).version;
		demoText.Text = languagePack.demo;
		// Only matters when no page has ever been activated, for example on the rebuild path
		// before initPageText reaches its own activatePage.
		if (activePanel_ == null) {
			activatePage("video");
		}
	}
	
	public void didSelectVideo() {
		activatePage("video");
	}
	
	public void didSelectPranayama() {
		activatePage("pranayama");
	}
	
	public void didSelectBreathing() {
		activatePage("breathing");
	}
	
	/// <summary>
	/// The feed is fetched only while blogPosts is empty; an error also adds an entry, so after one
	/// failure it is not fetched again until a language change rebuilds the pages.
	/// </summary>
	public void didSelectBlog() {
		if (blogPosts.Count == 0) {
			InteractiveRSSUtility rssController = GameObject.Find("rssObject").GetComponent<InteractiveRSSUtility>();
			rssController.getRSSUpdates("http://www.breathworks.example/blog?format=feed&type=rss", 0, feedsDidFinish, feedsHadAnError);
		}
		// The page is activated whether or not a fetch was started.
		activatePage("blog");
	}
	
	public void didSelectExercises() {
		activatePage("exercises");
	}
	
	public void didSelectMusic() {
		activatePage("music");
	}
	
	public void didSelectAnimation() {
		activatePage("animation");
	}
	
	public void didSelectCustom() {
		activatePage("custom");
	}
	
	/// <summary>
	/// Expects the active panel to have a TextScroller child. The list steps by 0.07 while the
	/// result stays at or below 1.05: from 0.95 it moves to 1.02, and from 1.0 it stays put.
	/// </summary>
	public void didSelectScrollDown() {
		UIScrollList list = activePanel_.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		if ((list.ScrollPosition + SCROLLDISTANCE) <= 1.05) {
			list.ScrollPosition += SCROLLDISTANCE;
		}
	}
	
	/// <summary>
	/// From 0.05 the list moves to -0.02; from 0 it stays put, since -0.07 is below -0.05.
	/// </summary>
	public void didSelectScrollUp() {
		UIScrollList list = activePanel_.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		if ((list.ScrollPosition - SCROLLDISTANCE) >= -0.05f) {
			list.ScrollPosition -= SCROLLDISTANCE;
		}
	}
	
	/// <summary>
	/// Receives the blog list buttons built in feedsDidFinish, whose Data holds the post's link
	/// string.
	/// </summary>
	public void didClickButton(IUIObject obj) {
		UIListButton uiListButton = (UIListButton)obj;
		Application.OpenURL((string)uiListButton.Data);
	}
	
	/// <summary>
	/// Opens the platform's mail handler through a mailto link.
	/// </summary>
	public void sendEmailWasPressed() {
		Application.OpenURL("mailto:info@breathworks.example");
	}
	
	/// <summary>
	/// Line width in characters for the active language, used to wrap page text.
	/// </summary>
	int numberOfCharsPerLine() {
		return GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.infoViewFormatWidth;
	}
	
	/// <summary>
	/// Greedy word wrap. Words split on single spaces are appended while the line stays within the
	/// width, and each full line becomes one list item. A "&lt;br&gt;" token closes the current
	/// line, even an empty one, which gives a blank row. Example with width 10 and "ab cd efghij":
	/// " ab" (3), then " ab cd" (6); " ab cd efghij" would be 13, so " ab cd" is emitted and
	/// "efghij" starts the next line, which is emitted at the end. The first line and each line
	/// after a "&lt;br&gt;" start with a space.
	/// </summary>
	void populateScrollListWithString(UIScrollList list, string text) {
		int charPerLine = numberOfCharsPerLine();
		string lineText = string.Empty;
		string[] words = text.Split(new char[] {' '});
		foreach (string word in words) {
			if (word == "<br>" || ((lineText + " " + word).Length > charPerLine)) {
				UIListItem item = (UIListItem)list.CreateItem(stringItemPrefab, lineText);
				list.AddItem(item);
				if (word != "<br>") {
					lineText = word;
				} else {
					lineText = string.Empty;
				}
			} else {
				lineText = lineText + " " + word;
			}
		}
		// Flushes the last partial line; an empty remainder adds no item.
		if (lineText.Length > 0) {
			UIListItem item = (UIListItem)list.CreateItem(stringItemPrefab, lineText);
			list.AddItem(item);
		}
	}
	
	/// <summary>
	/// Keeps only the first line of the text. At the first word that would pass charsPerLine, or at
	/// a "&lt;br&gt;", it appends "..." and stops. With width 10, "one two three" gives " one
	/// two...". A text that fits is returned whole, with the leading space the loop adds.
	/// </summary>
	string formatTextForButtons(string text, int charsPerLine) {
		bool ellipsed = false;
		string lineText = string.Empty;
		string formattedTitle = string.Empty;
		string[] words = text.Split(new char[] {' '});
		foreach (string word in words) {
			if (word == "<br>" || ((lineText + " " + word).Length > charsPerLine)) {
				lineText += "...";
				formattedTitle += lineText;
				ellipsed = true;
				break;
			} else {
				lineText = lineText + " " + word;
			}
		}
		videoPanel.gameObject.SetActive(false);
		if (!ellipsed && lineText.Length > 0) {
			formattedTitle += lineText;
		}
		return formattedTitle;
	}
	
	//button was selected callbacks
	void demoButtonWasSelected() {
		// Full screen is left before the link is opened.
		if (Screen.fullScreen) {
			Screen.fullScreen = false;
		}
		Application.OpenURL("http://Ez.com/qf53");
	}
	
	//blog stuff
	void feedsDidFinish(List<Dictionary<string,string>> feeds) {
		blogPosts = feeds;
		UIScrollList list = blogPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		list.ClearList(true);
		PackedSprite sprite = blogPanel.transform.FindChild("loadingSprite").GetComponent<PackedSprite>();
		sprite.SetSize(0,0);
		for (int i = 0; i < blogPosts.Count; i++) {
			string itemText = formatTextForButtons(blogPosts[i]["title"], 46);
			UIListButton item = (UIListButton)list.CreateItem(buttonItemPrefab, itemText);
			item.AddValueChangedDelegate(didClickButton);
			item.Data = blogPosts[i]["link"];
			list.AddItem(item);
		}
		list.RepositionItems();
	}
	
	/// <summary>
	/// Adding an error entry makes blogPosts non-empty, which stops didSelectBlog from fetching
	/// again. The list shows the language pack's blog error text instead of posts.
	/// </summary>
	void feedsHadAnError(string error) {
		PackedSprite sprite = blogPanel.transform.FindChild("loadingSprite").GetComponent<PackedSprite>();
		sprite.SetSize(0,0);
		LanguagePack languagePack = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		Dictionary<string, string> errorDict = new Dictionary<string, string>();
		errorDict["error"] = error;
		blogPosts.Add(errorDict);
		UIScrollList list = blogPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		list.ClearList(true);
		UIListItem item = (UIListItem)list.CreateItem(stringItemPrefab, languagePack.blogError);
		list.AddItem(item);
		list.RepositionItems();
	}
	
	void initVideoPage() {
		
	}
	
	/// <summary>
	/// Each text page is cleared before it is refilled, so a language change replaces the old rows
	/// instead of adding to them.
	/// </summary>
	void initPranayamaPage() {
		UIScrollList pranayamaScrollList = pranayamaPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		pranayamaScrollList.ClearList(true);
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_pranayama;
		populateScrollListWithString(pranayamaScrollList, text);
	}
	
	void initBreathingPage() {
		UIScrollList breathingScrollList = breathingPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		breathingScrollList.ClearList(true);
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_breathing;
		populateScrollListWithString(breathingScrollList, text);
	}
	
	void initBlogPage() {
		UIScrollList list = blogPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		list.ClearList(true);
		blogPosts.Clear();
	}
	
	void initExercisesPage() {
		UIScrollList exercisesScrollList = exercisesPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		exercisesScrollList.ClearList(true);
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_exercise;
		populateScrollListWithString(exercisesScrollList, text);
	}
	
	void initMusicPage() {
		UIScrollList musicScrollList = musicPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		musicScrollList.ClearList(true);
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_music;
		populateScrollListWithString(musicScrollList, text);
	}
	
	/// <summary>
	/// Follows the same pattern as the other text pages, using the language pack's animation text.
	/// </summary>
	void initAnimationPage() {
		UIScrollList animationScrollList = animationPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		animationScrollList.ClearList(true);
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_animation;
		populateScrollListWithString(animationScrollList, text);
	}
	
}
