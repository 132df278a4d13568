/*
 * Runs the settings panel for music style, interface language and the two volume sliders. It reads
 * the current choices from UserOptionsManager.sharedManager and the sound packs from the
 * ApplicationController on the "Application" object, and shows them with labels from the active
 * LanguagePack. Every change is reported back to that ApplicationController. Arrow buttons step
 * through sound packs and languages with wrap-around and move volumes in steps of 0.1;
 * panelDidBecomeActive rebuilds the labels each time the menu shows this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicViewController : MonoBehaviour {
	
	public SpriteText languageText;
	public SpriteText languageValue;
	public SpriteText foregroundVolText;
	public SpriteText backgroundVolText;
	
	public SpriteText musicText;
	public SpriteText musicValue;
	
	public UISlider foregroundVol;
	public UISlider backgroundVol;
	
	/// <summary>
	/// Index into soundPacks_; kept in range by clamping -1 to 0 and by the arrow handlers'
	/// wrap-around.
	/// </summary>
	private int musicIdx_;
	private SoundPack[] soundPacks_;
	
	private List<string> choices_; // deprecate
	
	/// <summary>
	/// Index into languageChoices_; it depends on the list order built in Start and
	/// panelDidBecomeActive.
	/// </summary>
	private int langIdx_;
	private List<string> languageChoices_;
	// when view appears, setup to playback the user's setting for music style
	public void Start() {
		soundPacks_ = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).soundPacks;
		// An unknown stored style gives -1, which Max turns into the first pack.
		musicIdx_ = System.Math.Max(0, soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle));
		
		musicValue.Text =  soundPacks_[musicIdx_].packName;
		
		foregroundVol.Value = UserOptionsManager.sharedManager.foregroundVolume;
		backgroundVol.Value = UserOptionsManager.sharedManager.backgroundVolume;
		
		languageChoices_ = new List<string>();
		
		// This order sets the cycle order of the arrow buttons, and these exact strings are passed
		// to ApplicationController.languageDidChange.
		languageChoices_.Add("english");
		languageChoices_.Add("deutsch");
		languageChoices_.Add("francais");
		languageChoices_.Add("nederlands");
		languageChoices_.Add("italiano");
		languageChoices_.Add("espanol");
		languageChoices_.Add("portugues");
		
		languageChoices_.Add("chinese");
		languageChoices_.Add("japanese");
		languageChoices_.Add("korean");
		languageChoices_.Add("russian");
		
		// Computed only here; panelDidBecomeActive reuses langIdx_ without looking the language up
		// again.
		langIdx_ = languageIndexFromName(UserOptionsManager.sharedManager.language);
		
		languageValue.Text = languageChoices_[langIdx_];
		languageDidChange(GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage);
	}
	
	/// <summary>
	/// Receives the menu's broadcast when this panel is shown. It rebuilds the language list in the
	/// same order, relabels everything from the ApplicationController's active language, and
	/// re-reads the music style and volumes, so changes made elsewhere appear.
	/// </summary>
	public void panelDidBecomeActive(UIPanel panel)
	{
		languageChoices_ = new List<string>();
		
		languageChoices_.Add("english");
		languageChoices_.Add("deutsch");
		languageChoices_.Add("francais");
		languageChoices_.Add("nederlands");
		languageChoices_.Add("italiano");
		languageChoices_.Add("espanol");
		languageChoices_.Add("portugues");
		
		languageChoices_.Add("chinese");
		languageChoices_.Add("japanese");
		languageChoices_.Add("korean");
		languageChoices_.Add("russian");
		LanguagePack currentLanguage = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage;
		
		foregroundVolText.Text = currentLanguage.foregroundVolume;
		backgroundVolText.Text = currentLanguage.backgroundVolume;
		languageText.Text = currentLanguage.language;
		languageValue.Text = languageChoices_[langIdx_];
		
		musicText.Text = currentLanguage.music;
		musicIdx_ = System.Math.Max(0, soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle));
		musicValue.Text =  soundPacks_[musicIdx_].packName;
		// Five known pack names get localized labels; any other pack keeps the raw packName set
		// just above.
		if (soundPacks_[musicIdx_].packName == "Classical") {
			musicValue.Text = currentLanguage.classical;
		} else if (soundPacks_[musicIdx_].packName == "Ambient") {
			musicValue.Text = currentLanguage.ambient;
		} else if (soundPacks_[musicIdx_].packName == "Nature") {
			musicValue.Text = currentLanguage.nature;
		} else if (soundPacks_[musicIdx_].packName == "Vedic") {
			musicValue.Text = currentLanguage.vedic;
		} else if (soundPacks_[musicIdx_].packName == "Serenity") {
			musicValue.Text = currentLanguage.serenity;
		}
		
		foregroundVol.Value = UserOptionsManager.sharedManager.foregroundVolume;
		backgroundVol.Value = UserOptionsManager.sharedManager.backgroundVolume;
		
		languageDidChange(GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage);
		StartCoroutine(refreshScrollBar());
	}

	/// <summary>
	/// Waits one frame, then sets both sliders to the stored volumes again.
	/// </summary>
	private IEnumerator refreshScrollBar() {
		yield return 1;	
		foregroundVol.Value = UserOptionsManager.sharedManager.foregroundVolume;
		backgroundVol.Value = UserOptionsManager.sharedManager.backgroundVolume;	
	}
	
	/// <summary>
	/// Reloads soundPacks_ from the ApplicationController as a side effect, then returns the index
	/// of the first pack with a matching name, or -1.
	/// </summary>
	private int soundPackIndexFromName(string nm)
	{
		soundPacks_ = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).soundPacks;
		int idx = -1;
		for(int i = 0; idx == -1 && i < soundPacks_.Length; i++ )
		{
			if(soundPacks_[i].packName == nm)
			{	
				idx = i;
			}
		}
		return idx;
	}
	/// <summary>
	/// Same first-match search over languageChoices_, returning -1 for a name not in the list.
	/// </summary>
	private int languageIndexFromName(string nm)
	{
		int idx = -1;
		for(int i = 0; idx == -1 && i < languageChoices_.Count; i++)
		{
			if(languageChoices_[i] == nm)
			{
				idx = i;
			}
		}
		return idx;
	}
	// moves the selected music style back one
	public void musicDidSelectLeftButton()
	{
		// Wraps from the first pack to the last; with 5 packs, index 0 becomes 4. The
		// ApplicationController receives the raw packName, while the label shows the localized
		// text.
		musicIdx_ = (musicIdx_ - 1 < 0) ? soundPacks_.Length - 1 : musicIdx_ - 1;
		musicValue.Text =  soundPacks_[musicIdx_].packName;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).musicStyleDidChange(soundPacks_[musicIdx_].packName);
		LanguagePack currentLanguage = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage;
		if (soundPacks_[musicIdx_].packName == "Classical") {
			musicValue.Text = currentLanguage.classical;
		} else if (soundPacks_[musicIdx_].packName == "Ambient") {
			musicValue.Text = currentLanguage.ambient;
		} else if (soundPacks_[musicIdx_].packName == "Nature") {
			musicValue.Text = currentLanguage.nature;
		} else if (soundPacks_[musicIdx_].packName == "Vedic") {
			musicValue.Text = currentLanguage.vedic;
		} else if (soundPacks_[musicIdx_].packName == "Serenity") {
			musicValue.Text = currentLanguage.serenity;
		}
	}
	// moves the selected music style forward one
	public void musicDidSelectRightButton()
	{
		// Wraps from the last pack to the first; with 5 packs, index 4 becomes 0.
		musicIdx_ = (musicIdx_ + 1 > soundPacks_.Length - 1 ) ? 0 : musicIdx_ + 1;
		musicValue.Text =  soundPacks_[musicIdx_].packName;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).musicStyleDidChange(soundPacks_[musicIdx_].packName);
		LanguagePack currentLanguage = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage;
		if (soundPacks_[musicIdx_].packName == "Classical") {
			musicValue.Text = currentLanguage.classical;
		} else if (soundPacks_[musicIdx_].packName == "Ambient") {
			musicValue.Text = currentLanguage.ambient;
		} else if (soundPacks_[musicIdx_].packName == "Nature") {
			musicValue.Text = currentLanguage.nature;
		} else if (soundPacks_[musicIdx_].packName == "Vedic") {
			musicValue.Text = currentLanguage.vedic;
		} else if (soundPacks_[musicIdx_].packName == "Serenity") {
			musicValue.Text = currentLanguage.serenity;
		}
	}
	
	public void languageDidSelectLeftButton()
	{
		// Wraps over the 11 entries, so index 0 steps to 10, "russian". The label shows the raw
		// list string, not a localized name.
		langIdx_ = (langIdx_ - 1 < 0 ) ? languageChoices_.Count- 1 : langIdx_ - 1;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).languageDidChange(languageChoices_[langIdx_]);
		languageValue.Text = languageChoices_[langIdx_];
	}
	
	public void languageDidSelectRightButton()
	{
		// Index 10 steps round to 0, "english".
		langIdx_ = (langIdx_ + 1 > languageChoices_.Count -1 ) ? 0 : langIdx_ + 1;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).languageDidChange(languageChoices_[langIdx_]);
		languageValue.Text = languageChoices_[langIdx_];
	}
	
	/// <summary>
	/// Waits one frame before passing on the slider value captured when the coroutine started.
	/// </summary>
	private IEnumerator propagateForegroundChange(float v) {
		yield return 0;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).foregroundVolumeDidChange(v);
		yield return 0;
		
	}
	
	public void didChangeForegroundVolume()
	{
		// Coroutines can be started only on an active GameObject, so while this panel is inactive
		// the change is applied at once.
		if (gameObject.active) {
			StartCoroutine(propagateForegroundChange(foregroundVol.Value));
		} else {
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).foregroundVolumeDidChange(foregroundVol.Value);
		}
	}
	
	private void fgVolumeDidSelectLeft()
	{
		// Lowers the volume by 0.1 but not below 0; 0.05 becomes 0.
		foregroundVol.Value = foregroundVol.Value - 0.1f < 0f ? 0f : foregroundVol.Value - 0.1f;
		didChangeForegroundVolume();
	}
	private void fgVolumeDidSelectRight()
	{
		// Raises the volume by 0.1, capped at 1; 0.95 would give 1.05, so 1 is used.
		foregroundVol.Value = foregroundVol.Value + 0.1f> 1f ? 1f : foregroundVol.Value + 0.1f;
		didChangeForegroundVolume();
	}
	private void bgVolumeDidSelectLeft()
	{
		// Same 0.1 steps for the background slider, kept between 0 and 1.
		backgroundVol.Value = backgroundVol.Value - 0.1f < 0f ? 0f : backgroundVol.Value - 0.1f;
		didChangeBackgroundVolume();
	}
	private void bgVolumeDidSelectRight()
	{
		backgroundVol.Value = backgroundVol.Value + 0.1f > 1f ? 1f : backgroundVol.Value + 0.1f;
		didChangeBackgroundVolume();
	}
	
	private IEnumerator propagateBackgroundChange(float v) {
		yield return 0;
		((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).backgroundVolumeDidChange(v);
		yield return 0;
	}
	
	public void didChangeBackgroundVolume()
	{
		if (gameObject.active) {
			StartCoroutine(propagateBackgroundChange(backgroundVol.Value));
		} else {
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).backgroundVolumeDidChange(backgroundVol.Value);
		}
	}
	
	/// <summary>
	/// Relabels the fixed texts from the given pack; musicIdx_ must already be a valid index
	/// because soundPacks_ is read with it.
	/// </summary>
	private void languageDidChange(LanguagePack activeLanguage) {
		foregroundVolText.Text = activeLanguage.foregroundVolume;
		backgroundVolText.Text = activeLanguage.backgroundVolume;
		languageText.Text = activeLanguage.language;
		musicText.Text = activeLanguage.music;
		if (soundPacks_[musicIdx_].packName == "Classical") {
			musicValue.Text = activeLanguage.classical;
		} else if (soundPacks_[musicIdx_].packName == "Ambient") {
			musicValue.Text = activeLanguage.ambient;
		} else if (soundPacks_[musicIdx_].packName == "Nature") {
			musicValue.Text = activeLanguage.nature;
		} else if (soundPacks_[musicIdx_].packName == "Vedic") {
			musicValue.Text = activeLanguage.vedic;
		} else if (soundPacks_[musicIdx_].packName == "Serenity") {
			musicValue.Text = activeLanguage.serenity;
		}
	}
}
