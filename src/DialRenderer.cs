/*
 * Draws a workout exercise as a pie on a square texture through PieIndicator, one piece per step,
 * each ending at its cumulative share of total duration. updateWithExcercise rebuilds the pieces
 * and resets progress. render() rebuilds and fills the whole pie, while the render coroutine fills
 * only the arc between the last stored progress and a new one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DialRenderer {

	private static int TEXTURE_DIM = 1024;
	private static float TWO_PI = (float) Math.PI*2;
	private static Color CLEAR_COLOR = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	private Texture2D texture_;

	private PieIndicator pie_;

	private AppSkin skin_;

	private WorkoutExercise exercise_;
	
	private float exercisePercentComplete_;

	public DialRenderer() {
		exercisePercentComplete_ = 0f;
		texture_ = new Texture2D(TEXTURE_DIM, TEXTURE_DIM);
		pie_ = new PieIndicator(texture_, CLEAR_COLOR).withBorders(true, 2).initialize();
	}

	public DialRenderer(int textureDim, bool border, int borderThickness) {
		exercisePercentComplete_ = 0f;
		texture_ = new Texture2D(textureDim, textureDim);
		pie_ = new PieIndicator(texture_, CLEAR_COLOR).withBorders(border, borderThickness).initialize();
	}


	public Texture2D texture {
		set {
			texture_ = value;
		}
		get {
			return texture_;
		}
	}

	public AppSkin skin {
		get {
			return skin_;
		}
		set {
			skin_ = value;
		}
	}

	public WorkoutExercise exercise {
		get {
			return exercise_;
		}
		set {
			exercise_ = value;
		}
	}

	public void clearTexture() {
		clearTexture(CLEAR_COLOR);
	}

	public void clearTexture(Color clearColor) {

		// Swaps the pie's clear color only for this call, so later pie clears keep the original.
		Color tempColor = pie_.clearColor;
		pie_.clearColor = clearColor;
		pie_.clearTexture();
		pie_.clearColor = tempColor;
	}

	public void drawBorders() {
		pie_.drawBorders();
	}

	public IEnumerator render(System.Guid guid, float percentage, Color color) {
		Piece piece = pie_.findPieceByGuid(guid);

		if (piece != null && piece.percentageOfPie < percentage) { 
			// Angles are negated fractions of a full turn: progress from 0.25 to 0.5 fills from
			// -π/2 to -π.
			pie_.fillArcByLine(pie_.findPieceByGuid(guid), - (exercisePercentComplete_ * TWO_PI), - (percentage * TWO_PI));
		}

		// Stored even when nothing was filled, so the next arc starts here.
		exercisePercentComplete_ = percentage;
		yield return 0;		
	}

	public void updateWithExcercise(WorkoutExercise exercise) {
		if (exercise != null) {
			exercisePercentComplete_ = 0f;
			exercise_ = exercise;
			
			float total = exercise_.duration();
			float currentTotal = 0f;
			
			pie_.clearPieces();

			foreach(WorkoutStep iter in exercise_.steps) {
				currentTotal += iter.duration;
				
				// Boundaries are negative cumulative fractions: durations 10 and 30 give -0.25 and
				// -1.
				pie_.addPiece(iter.guid, iter.name, Helper.colorForActivity(skin_, iter), -(currentTotal*(1f/total)));
			}
		}
	}

	public void render() {
		updateWithExcercise(exercise_);

		pie_.drawBorders();		
		pie_.fillByLine();
	}
}
