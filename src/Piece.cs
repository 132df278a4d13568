using UnityEngine;
using System;

/// <summary>
/// One sector of a PieIndicator. percentageOfPie is where the sector ends, as a fraction of a full
/// turn from 12 o'clock (negative = clockwise); it starts where the previous piece ended.
/// </summary>
public class Piece {

	private Guid guid_;
	private string name_;
	private Color color_;
	private float percentageOfPie_;

	public Piece(Guid guid, string name, Color color, float percentageOfPie) {
		guid_ = guid;
		name_ = name;
		color_ = color;
		percentageOfPie_ = percentageOfPie;
	}

	public Guid guid {
		get {
			return guid_;
		}
	}

	public string name {
		get {
			return name_;
		}
	}

	public Color color {
		get {
			return color_;
		}
	}

	public float percentageOfPie {
		get {
			return percentageOfPie_;
		}
	}
}
