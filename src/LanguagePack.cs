/*
 * Holds one language's interface strings as public fields, plus a unicode flag and a layout width,
 * with no logic of its own. Screens read the active pack through
 * ApplicationController.activeLanguage and copy fields into labels, as the account panel does with
 * logout and loggedInAs.
 */
using UnityEngine;

public class LanguagePack : MonoBehaviour {
	
	public bool 	unicode;
	public int		infoViewFormatWidth;
	
	public string	languageName;
	
	public string	info_pranayama;
	public string	info_breathing;
	public string	info_exercise;
	public string	info_music;
	public string	info_animation;
	public string	music;
	public string	nature;
	public string	classical;
	public string	ambient;
	public string	vedic;
	public string	serenity;
	
	/// <summary>
	/// beginner, intermediate and advanced label the course modes in WorkoutSessionLibrary; lite
	/// mode pairs beginner with buyFullVersion instead.
	/// </summary>
	public string	difficulty;
	public string	beginner;
	public string	intermediate;
	public string	advanced;
	
	public string	addCustomSession;
	
	public string	breathsPerMin;
	
	public string	minutes;
	public string	inhale;
	public string	retain;
	public string	exhale;
	public string	sustain;
	public string	create;
	
	public string	newSessionName;
	public string	paused;
	public string	counts;
	
	public string	reset;
	
	public string	timeSpent;
	public string	atLevel;
	
	public string	style;
	public string	foregroundVolume;
	public string	backgroundVolume;
	public string	chimeBetweenExercises;
	public string	chimeAtEndOfWorkout;
	
	public string	buyFullVersion;
	
	public string	language;
	
	public string	blogError;
	public string	demo;
	
	public string	email;
	public string	username;
	public string	password;
	public string	noLoginText;
	public string	noSubscriptionText;
	public string	submit;
	public string	login;
	public string	logout;
	public string	loggedInAs;
	
	public string	starting;
	
}
