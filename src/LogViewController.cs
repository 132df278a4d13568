/*
 * Shows a month calendar as a 6 by 7 grid of day numbers, with a second grid of per-day counts.
 * drawCalendar labels the month, clears both grids and asks serverEventController for the log from
 * the Sunday that opens the grid to the last day the grid shows. logDataRetrieved then fills the
 * cells from a dictionary keyed by month/day/year strings, while logDataError hides both grids and
 * shows the error text instead. savedDay, set by drawCalendar, carries the shown month to
 * logDataRetrieved. The month buttons move currentCalendarDay_ by one month and redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JsonFx.Json;

public class LogViewController : MonoBehaviour {
	
	public SpriteText monthLabel;
	
	public Material[] materials;
	public UIButton[] lotuses;
	public GameObject errorText;
	public GameObject loadingSprite;
	public ServerEventController serverEventController;
	
	DateTime currentCalendarDay_;
	int currentMonth_;
	Dictionary<int, string> months_;
	DateTime savedDay;
	
	/// <summary>
	/// False until the first drawCalendar, which runs intializeLog once.
	/// </summary>
	bool initialized_ = false;
	
	/// <summary>
	/// One-time setup: month names, today's date as the current day, hidden error and loading
	/// sprites, and both grids emptied. Grid cells are children named by row digit then column
	/// digit, "00" to "56".
	/// </summary>
	void intializeLog() {
		GameObject calendarDays = transform.FindChild("DayNumbers").gameObject;
		GameObject calendarLog = transform.FindChild("pranayamaCounts").gameObject;
		
		months_ = new Dictionary<int, string>();
		months_.Add(1, "January");
		months_.Add(2, "February");
		months_.Add(3, "March");
		months_.Add(4, "April");
		months_.Add(5, "May");
		months_.Add(6, "June");
		months_.Add(7, "July");
		months_.Add(8, "August");
		months_.Add(9, "September");
		months_.Add(10, "October");
		months_.Add(11, "November");
		months_.Add(12, "December");
		
		currentMonth_ = DateTime.Today.Month;
		currentCalendarDay_ = System.DateTime.Today;
		
		errorText.SetActiveRecursively(false);
		loadingSprite.SetActiveRecursively(false);
		
		savedDay = new DateTime();
		// On the first draw this overwrites the savedDay that drawCalendar just set, so the first
		// month shown is today's month whatever date was passed.
		savedDay = currentCalendarDay_;
		for (int r = 0; r < 6; r++) {
			for (int c = 0; c < 7; c++) {
				string indexString = r.ToString() + c.ToString();
				GameObject spriteTextObj = calendarDays.transform.FindChild(indexString).gameObject;
				GameObject spriteTextObjLog = calendarLog.transform.FindChild(indexString).gameObject;
				spriteTextObj.GetComponent<SpriteText>().Text = string.Empty;
				spriteTextObjLog.GetComponent<SpriteText>().Text = string.Empty;
			}
		}
	}
	
	void drawCalendar(DateTime today) {
		savedDay = today;
		
		if (!initialized_) {
			intializeLog();
		}
		
		monthLabel.Text = months_[savedDay.Month] + " " + savedDay.Year;
	
		DateTime initialPoint = new DateTime(savedDay.Year, savedDay.Month, 1);
		// Example: a 31-day month starting on a Wednesday gives startDelta 3 and endDelta 42 - 3 -
		// 31 = 8. The grid then holds 3 days of the previous month, the 31 days and 8 days of the
		// next month. DayOfWeek counts from Sunday as 0.
		int startDelta = (int)initialPoint.DayOfWeek;
		int lastDay = DateTime.DaysInMonth(initialPoint.Year, initialPoint.Month);
		int endDelta = 42 - startDelta - lastDay;
		startDelta = -startDelta;
		
		// A failed load hid the grids and showed the error; each new load brings the grids back.
		errorText.SetActiveRecursively(false);
		transform.FindChild("DayNumbers").gameObject.SetActiveRecursively(true);
		transform.FindChild("pranayamaCounts").gameObject.SetActiveRecursively(true);
		
		SpriteText[] daySprites = transform.Find("DayNumbers").GetComponentsInChildren<SpriteText>();
		SpriteText[] dayLogSprites = transform.Find("pranayamaCounts").GetComponentsInChildren<SpriteText>();
		
		// Both grids are assumed to have the same number of SpriteText children.
		for (int i = 0; i < daySprites.Length; i++) {
			daySprites[i].SetCharacterSize(0.45f);
			dayLogSprites[i].SetCharacterSize(0.55f);
			daySprites[i].Text = string.Empty;
			dayLogSprites[i].Text = string.Empty;
		}
		
		// In that example the query runs from 3 days before the 1st to the 8th of the next month
		// (the first of the next month plus 8 days, minus one), which is the exact span of the 42
		// cells.
		DateTime queryStart = initialPoint.AddDays(startDelta);
		DateTime queryEnd = initialPoint.AddMonths(1).AddDays(endDelta).AddDays(-1);
		 
		// Dates are sent as DateTime.ToString() text in the current culture's format.
		serverEventController.getLogFromServer(queryStart.ToString(), queryEnd.ToString());
		loadingSprite.SetActiveRecursively(true);
		initialized_ = true;
	}
	
	/// <summary>
	/// Walks the 42 cells in row order, with startIndex as the cell number and dayIndex as the last
	/// in-month day written. Cells before the 1st's weekday show previous-month days, and trailing
	/// cells count 1, 2 and so on into the next month, both at alpha 0.2; in-month days get alpha
	/// 1. Each shown day looks up its count under an unpadded month/day/year key, such as "3/5/"
	/// followed by the year, and the count cell is left empty if the key is absent.
	/// </summary>
	void logDataRetrieved(Dictionary<string, int> information) {
		
		DateTime initialPoint = new DateTime(savedDay.Year, savedDay.Month, 1);
		DateTime lastPoint = new DateTime(savedDay.Year, savedDay.Month, 1).AddMonths(1).AddDays(-1);
		GameObject calendarDays = transform.FindChild("DayNumbers").gameObject;
		GameObject calendarLog = transform.FindChild("pranayamaCounts").gameObject;
		
		int startIndex = 0;
		int dayIndex = 0;
		int otherMonthIndex = 1;
		
		for (int r = 0; r < 6; r++) {
			for (int c = 0; c < 7; c++) {
				string indexString = r.ToString() + c.ToString();
				GameObject spriteTextObj = calendarDays.transform.FindChild(indexString).gameObject;
				GameObject spriteTextObjLog = calendarLog.transform.FindChild(indexString).gameObject;
				if (spriteTextObj != null) {
				
					DateTime newDate;
					
					// The colour comes from log cell "00" with alpha set to 0.5 and is the base
					// for every cell.
					Color weekDayColor = (calendarLog.transform.FindChild("00")).GetComponent<SpriteText>().color;
					weekDayColor.a = 0.5f;
					
					spriteTextObjLog.GetComponent<SpriteText>().Text = "*";
					spriteTextObjLog.GetComponent<SpriteText>().renderer.material.color = weekDayColor;
					
					
					spriteTextObj.GetComponent<SpriteText>().Text = (dayIndex == 0 && startIndex < (int)initialPoint.DayOfWeek) || (dayIndex >= lastPoint.Day) ? string.Empty : (++dayIndex).ToString();
					spriteTextObj.GetComponent<SpriteText>().renderer.material.color = weekDayColor;
					
					if (spriteTextObj.GetComponent<SpriteText>().Text.Length == 0) {
						
						if (startIndex < (int)initialPoint.DayOfWeek) {
							// Cell 0 of a Wednesday-start month has offset 3 and shows the date 3
							// days before the 1st.
							int offset = (int)initialPoint.DayOfWeek - startIndex;
							newDate = initialPoint.AddDays(-offset);
							spriteTextObj.GetComponent<SpriteText>().Text = newDate.Day.ToString();
							spriteTextObj.GetComponent<SpriteText>().renderer.material.color = new Color(weekDayColor.r, weekDayColor.g, weekDayColor.b, 0.2f);
							string queryString = newDate.Month + "/" + newDate.Day + "/" + newDate.Year;
							spriteTextObjLog.GetComponent<SpriteText>().Text = information.ContainsKey(queryString) ? Convert.ToString(information[queryString]) : string.Empty;
						} else if (dayIndex >= lastPoint.Day) {
							spriteTextObj.GetComponent<SpriteText>().renderer.material.color = new Color(weekDayColor.r, weekDayColor.g, weekDayColor.b, 0.2f);
							spriteTextObj.GetComponent<SpriteText>().Text = otherMonthIndex.ToString();
							// otherMonthIndex 1 maps to the day after lastPoint, that is, the 1st
							// of the next month.
							newDate = lastPoint.AddDays(otherMonthIndex);
							string queryString = newDate.Month + "/" + newDate.Day + "/" + newDate.Year;
							spriteTextObjLog.GetComponent<SpriteText>().Text = information.ContainsKey(queryString) ? Convert.ToString(information[queryString]) : string.Empty;
							otherMonthIndex++;
						}
						
					} else {
						spriteTextObj.GetComponent<SpriteText>().renderer.material.color = new Color(weekDayColor.r, weekDayColor.g, weekDayColor.b, 1);
						
						// dayIndex was just incremented, so the 1st gives initialPoint + 1 - 1,
						// which is the 1st itself.
						newDate = initialPoint.AddDays(dayIndex).AddDays(-1);
						string queryString = newDate.Month + "/" + newDate.Day + "/" + newDate.Year;
						spriteTextObjLog.GetComponent<SpriteText>().Text = information.ContainsKey(queryString) ? Convert.ToString(information[queryString]) : string.Empty;
					}
				}
				startIndex++;
			}
		}
		
		loadingSprite.SetActiveRecursively(false);
		
	}
	
	/// <summary>
	/// Error view: both grids stay hidden until the next drawCalendar shows them again.
	/// </summary>
	void logDataError() {
		loadingSprite.SetActiveRecursively(false);
		errorText.SetActiveRecursively(true);
		GameObject calendarDays = transform.FindChild("DayNumbers").gameObject;
		GameObject calendarLog = transform.FindChild("pranayamaCounts").gameObject;
		calendarDays.SetActiveRecursively(false);
		calendarLog.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// AddMonths clamps the day to the target month's length, so day 31 moved into a 30-day month
	/// becomes day 30; only the year and month matter to the drawing.
	/// </summary>
	void didSelectMonthRight() {
		currentCalendarDay_ = currentCalendarDay_.AddMonths(1);
		loadingSprite.SetActiveRecursively(true);
		drawCalendar(currentCalendarDay_);
	}
	
	void didSelectMonthLeft() {
		currentCalendarDay_ = currentCalendarDay_.AddMonths(-1);
		loadingSprite.SetActiveRecursively(true);
		drawCalendar(currentCalendarDay_);
	}
	
	/// <summary>
	/// Parses the log as a JSON object and reads the entry keyed "ex-count"; for example, ex 2 and
	/// count 3 read key "2-3". A missing key gives 0.
	/// </summary>
	int getDurationForExerciseAndCount(string log, int ex, int count) {
		int duration = 0;
		Dictionary<string, System.Object> results = JsonReader.Deserialize<Dictionary<string, System.Object>>(log);
		if (results.ContainsKey(ex + "-" + count)) {
			duration = (int)results[ex + "-" + count];
		}
		return duration;
	}
	
	public void menuWillAppear() {
		
	}
	
	/// <summary>
	/// Sets the error text to the language pack's no-login message before hiding it, then redraws
	/// the current month, which also starts a new log request.
	/// </summary>
	public void panelDidBecomeActive(UIPanel panel) {
		errorText.GetComponent<SpriteText>().Text = GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.noLoginText;
		errorText.SetActiveRecursively(false);
		loadingSprite.SetActiveRecursively(false);
		drawCalendar(currentCalendarDay_);
	}
	
	// buttons
	public void didSelectReset() {
		WorkoutLog.resetLog();
		updateVisual();
	}
	
	void updateVisual() {
	}
	
	/// <summary>
	/// lotuses holds 5 entries per row, so (r, c) maps to r * 5 + c, and a duration of 0 or less
	/// hides the lotus. Up to 1800 uses materials[0], up to 3600 materials[1], up to 10800
	/// materials[2], up to 28800 materials[3], and anything above that materials[4]; for example,
	/// 5000 picks materials[2].
	/// </summary>
	void updateLotusAtPositionWithDuration(int r, int c, float duration) {
		lotuses[r * 5 + c].renderer.enabled = duration > 0 ? true : false;
		if (duration > 0) {
			
			Debug.Log(r * 5 + c + " = " + duration);
			
			if (duration > 0 && duration <= (60 * 30)) {
				lotuses[r * 5 + c].renderer.material = materials[0];
			} else if (duration > (60 * 30) && duration <= (60 * 60)) {
				lotuses[r * 5 + c].renderer.material = materials[1];
			} else if (duration > (60 * 60) && duration <= (60 * 60 * 3)) {
				lotuses[r * 5 + c].renderer.material = materials[2];
			} else if (duration > (60 * 60 * 3) && duration <= (60 * 60 * 8)) {
				lotuses[r * 5 + c].renderer.material = materials[3];
			} else if (duration > (60 * 60 * 8)) {
				lotuses[r * 5 + c].renderer.material = materials[4];
			}
		}
	}
}
