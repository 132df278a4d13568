/*
 * Draws a workout exercise as a horizontal strip on a square texture, one segment per step, with
 * lengths proportional to step duration and colors from Helper.colorForActivity. render() clears
 * and redraws the whole strip, while render(guid, percentage, color) extends a progress segment
 * from the last stored end to a new one. Both draw through BresenhamLine on the row y = thickness_
 * and need exercise_ and texture_ set. updateWithExcercise swaps the exercise and resets progress,
 * so the next progress render starts on a cleared texture.
 */
using UnityEngine;
using System;

public class BarRenderer  {
	
	/// <summary>
	/// White with zero alpha. BresenhamLine only paints pixels whose alpha is not exactly 1, so
	/// cleared pixels can be drawn over.
	/// </summary>
	private static Color CLEAR_COLOR = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	private Texture2D texture_;
	private int thickness_;
	
	private AppSkin skin_;
	private float scaleFactor_;
	private Color clearColor_;
	private float percentageComplete_;

	private WorkoutExercise exercise_;

	public float scaleFactor {
		get {
			return scaleFactor_;
		}
		set {
			scaleFactor_ = value;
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

	public Color clearColor {
		get {
			return clearColor_;
		}
		set {
			clearColor_ = value;
		}
	}
	
	public Texture2D texture {
		get {
			return texture_;
		}
		set {
			texture_ = value;
		}
	}

	public int thickness {
		get {
			return thickness_;
		}
		set {
			thickness_ = value;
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

	public BarRenderer() {
		thickness_ = 2;
		clearColor_ = CLEAR_COLOR;
		scaleFactor_ = 1.0f;
	}

	public BarRenderer(int textureDim, int thickness) {
		thickness_ = thickness;
		clearColor_ = CLEAR_COLOR;
		scaleFactor_ = 1.0f;
		texture_ = new Texture2D(textureDim, textureDim);
	}

	public BarRenderer(Texture2D texture, int thickness) {
		texture_ = texture;
		thickness_ = thickness;
		scaleFactor_ = 1.0f;
		clearColor_ = CLEAR_COLOR;
	}

	public void updateWithExcercise(WorkoutExercise exercise) {
		if (exercise != null) {
			percentageComplete_ = 0f;
			exercise_ = exercise;
		}
	}

	public void render(System.Guid guid, float percentage, Color color) {
		// The sign is flipped before the value is used as a width fraction: -0.5 on a 200-pixel
		// texture ends the segment at x 100.
		percentage = -1 * percentage;

		// Zero progress means nothing has been drawn since the last reset, so old pixels are wiped
		// first.
		if (percentageComplete_ == 0f) {
			clearTexture();
		}
		
		foreach (WorkoutStep iter in exercise_.steps) {

			if (iter.guid.Equals(guid)) {
				
				Line line = new Line();
				line.a.y = thickness_;
				line.b.y = thickness_;
				
				line.a.x = Mathf.RoundToInt(percentageComplete_ * texture_.width);
				line.b.x = Mathf.RoundToInt(percentage * texture_.width);
				
				BresenhamLine.drawLineOnTexture(texture_, line, Helper.colorForActivity(skin_, iter), thickness_);
			
				texture_.Apply();
		
				percentageComplete_ = percentage;
					
				break;
			}
		}
	}

	public void render() {
		draw();
	}

	public void clearTexture() {
		if(texture_ != null) {
			Color[] colors = new Color[texture_.width * texture_.height];
			
			for (int i = 0; i < colors.Length; i++) {
				colors [i] = clearColor_;
			}
			
			texture_.SetPixels(colors);

			texture_.Apply();
		}
	}

	private void draw() {
		
		if (exercise_ != null && texture_ != null) {
		
			clearTexture();

			int texDim = Mathf.RoundToInt(texture_.width * scaleFactor_);
			// Centers a shrunken strip: width 200 at scale 0.5 gives texDim 100 and adjust 50.
			int adjust = scaleFactor_ < 1.0f ? Mathf.RoundToInt((texture_.width - texDim) / 2) : 0;

			Line line = new Line();
			line.a.y = thickness_;
			line.b.y = thickness_;

			line.a.x = adjust;

			float total = exercise_.duration();
			float currentTotal = 0f;

			foreach(WorkoutStep iter in exercise_.steps) {
				currentTotal += iter.duration;

				float percentCurrentTotal = currentTotal / total;

				line.b.x = Mathf.RoundToInt(percentCurrentTotal * texDim) + adjust;
				
				Color color = Helper.colorForActivity(skin_, iter);

				// Opaque pixels are skipped by later BresenhamLine calls, so this strip resists
				// overdraw until it is cleared.
				color.a = 1.0f;

				BresenhamLine.drawLineOnTexture(texture_, line, color, thickness_);
				line.a.x = line.b.x;
			}

			texture_.Apply();
		}
	}

}
