using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Draws a pie of coloured sectors on a texture. The disc is centred in the texture; angles start
/// at 12 o'clock (top, higher y) and negative angles turn clockwise.
/// </summary>
public class PieIndicator {

	private static float TWO_PI = (float) Math.PI*2;

	private Texture2D texture_;
	private Color clearColor_;
	private bool borders_;
	private int borderThickness_;
	private List<Piece> pieces_;

	public PieIndicator(Texture2D texture, Color clearColor) {
		texture_ = texture;
		clearColor_ = clearColor;
		borders_ = false;
		borderThickness_ = 1;
		pieces_ = new List<Piece>();
	}

	public PieIndicator withBorders(bool borders, int thickness) {
		borders_ = borders;
		borderThickness_ = thickness;
		return this;
	}

	public PieIndicator initialize() {
		clearTexture();
		return this;
	}

	public Color clearColor {
		get {
			return clearColor_;
		}
		set {
			clearColor_ = value;
		}
	}

	public void clearTexture() {
		clear();
		texture_.Apply();
	}

	public void clearPieces() {
		pieces_.Clear();
	}

	public void addPiece(Guid guid, string name, Color color, float percentageOfPie) {
		pieces_.Add(new Piece(guid, name, color, percentageOfPie));
	}

	public Piece findPieceByGuid(Guid guid) {
		foreach (Piece iter in pieces_) {
			if (iter.guid.Equals(guid)) {
				return iter;
			}
		}
		return null;
	}

	/// <summary>
	/// Redraws the whole pie: the texture is cleared (the line drawer never paints over opaque
	/// pixels, so an earlier pie would stay), the borders are drawn when on, then every piece's
	/// sector is filled in its colour.
	/// </summary>
	public void fillByLine() {
		clear();
		if (borders_) {
			paintBorders();
		}
		float from = 0f;
		foreach (Piece iter in pieces_) {
			fillArc(iter.color, from * TWO_PI, iter.percentageOfPie * TWO_PI);
			from = iter.percentageOfPie;
		}
		texture_.Apply();
	}

	/// <summary>
	/// Fills the part of the disc between two angles in radians with the piece's colour.
	/// </summary>
	public void fillArcByLine(Piece piece, float fromAngle, float toAngle) {
		fillArc(piece.color, fromAngle, toAngle);
		texture_.Apply();
	}

	/// <summary>
	/// With borders on, draws the rim and the lines between pieces, opaque, in the border
	/// thickness. The border colour is the clear colour made opaque.
	/// </summary>
	public void drawBorders() {
		if (borders_) {
			paintBorders();
			texture_.Apply();
		}
	}

	private int centerX() {
		return texture_.width / 2;
	}

	private int centerY() {
		return texture_.height / 2;
	}

	private int radius() {
		return Math.Min(texture_.width, texture_.height) / 2 - 1;
	}

	private void clear() {
		Color[] colors = new Color[texture_.width * texture_.height];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = clearColor_;
		}
		texture_.SetPixels(colors);
	}

	private void drawRadius(float angle, Color color, int thick) {
		int r = radius();
		drawLine(centerX() + Mathf.RoundToInt(-Mathf.Sin(angle) * r), centerY() + Mathf.RoundToInt(Mathf.Cos(angle) * r), color, thick);
	}

	private void drawLine(int x, int y, Color color, int thick) {
		BresenhamLine.drawLineOnTexture(texture_, centerX(), centerY(), x, y, color, thick);
	}

	/// <summary>
	/// Radial lines to every rim pixel between the two angles. Rim pixels that touch only at a
	/// corner get a line to the inner pixel between them as well, or lines that far apart would
	/// leave pixels out between them.
	/// </summary>
	private void fillArc(Color color, float fromAngle, float toAngle) {
		int r = radius();
		int cx = centerX();
		int cy = centerY();
		int steps = (int) Mathf.Ceil(Mathf.Abs(toAngle - fromAngle) * r * 2) + 1;
		int lastX = 0, lastY = 0;
		for (int i = 0; i <= steps; i++) {
			float angle = fromAngle + (toAngle - fromAngle) * i / steps;
			int x = cx + Mathf.RoundToInt(-Mathf.Sin(angle) * r);
			int y = cy + Mathf.RoundToInt(Mathf.Cos(angle) * r);
			if (i > 0 && x == lastX && y == lastY) {
				continue;
			}
			if (i > 0 && x != lastX && y != lastY) {
				// Of the two pixels between, the one nearer the centre.
				if ((x - cx) * (x - cx) + (lastY - cy) * (lastY - cy) < (lastX - cx) * (lastX - cx) + (y - cy) * (y - cy)) {
					drawLine(x, lastY, color, 1);
				}
				else {
					drawLine(lastX, y, color, 1);
				}
			}
			drawLine(x, y, color, 1);
			lastX = x;
			lastY = y;
		}
	}

	private void paintBorders() {
		Color color = clearColor_;
		color.a = 1.0f;

		int r = radius();
		int cx = centerX();
		int cy = centerY();
		for (int y = cy - r; y <= cy + r; y++) {
			for (int x = cx - r; x <= cx + r; x++) {
				float d = (float) Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy));
				if (d <= r && d > r - borderThickness_) {
					texture_.SetPixel(x, y, color);
				}
			}
		}

		if (pieces_.Count > 1) {
			drawRadius(0f, color, borderThickness_);
			foreach (Piece iter in pieces_) {
				drawRadius(iter.percentageOfPie * TWO_PI, color, borderThickness_);
			}
		}
	}
}
