using UnityEngine;
using System;

public class Triangle {
	public Vector2 a, b, c;
}

public class BarycentricUVW {
	public float u, v, w;

	public BarycentricUVW() {

	}
}

public static class Barycentric {

	/// <summary>
	/// Heron's formula gives an area from three side lengths. Side lengths that cannot form a
	/// triangle give NaN.
	/// </summary>
	public static float triarea(float a, float b, float c) {
		float s = (a + b + c) / 2;

		return (float)Math.Sqrt(s * (s - a) * (s - b) * (s - c));
	}

	public static float dist(float x0, float y0, float x1, float y1 ) {
		float dx = x1 - x0;
		float dy = y1 - y0;
		
		return (float) Math.Sqrt(dx * dx +  dy * dy);
	}

	/// <summary>
	/// Weights come from unsigned sub-areas, so they are never negative. A point outside the
	/// triangle shows up as weights that sum above 1, which isPointInTriangle checks.
	/// </summary>
	public static void uvwFromPoint(float x0, float y0, float x1, float y1, float x2, float y2, float vx, float vy, BarycentricUVW uvw) {
		float a = dist(x0, y0, x1, y1);
		float b = dist(x1, y1, x2, y2);
		float c = dist(x2, y2, x0, y0);

		float ABC = triarea(a, b, c);

		float na = dist(x0, y0, vx, vy);
		float nb = dist(x1, y1, vx, vy);
		float nc = dist(x2, y2, vx, vy);
		
		uvw.u = triarea(b, nb, nc) / ABC;
		uvw.v = triarea(c, na, nc) / ABC;
		uvw.w = triarea(a, na, nb) / ABC;
	}

	public static bool isPointInTriangle(float x0, float y0, float x1, float y1, float x2, float y2, float vx, float vy, BarycentricUVW uvw) {

		uvwFromPoint(x0, y0, x1, y1, x2, y2, vx, vy, uvw);

		// Any weight equal to 1 counts as outside, so exact vertices are rejected, and so do weights
		// whose sum passes 1 by more than rounding.
		if (uvw.u < 0.0f || uvw.u >= 1.0f || uvw.v < 0.0f || uvw.v >= 1.0f || uvw.w < 0.0f || uvw.w >= 1.0f || uvw.u + uvw.v + uvw.w > 1.0001f) {
			return false;
		}
		else {
			return true;
		}
	}

	/// <summary>
	/// Even-odd ray crossing test. Edges whose endpoints lie on either side of y are counted when
	/// they cross to the left of x.
	/// </summary>
	public static bool pointInPolygon(int polySides, float[] polyX, float[] polyY, float x, float y) {
		int i, j = polySides - 1;
		bool oddNodes = false;
		
		for (i = 0; i < polySides; i++) {
			if (polyY[i] < y && polyY[j] >= y || polyY[j] < y && polyY[i] >= y) {
				if (polyX[i] + (y-polyY[i]) / (polyY[j] - polyY[i]) * (polyX[j]-polyX[i]) < x) {
					oddNodes =! oddNodes;
				}
			}
			
			j = i;
		}
		
		return oddNodes;
	}

	public static void test(float vx, float vy) {
		BarycentricUVW uvw = new BarycentricUVW();

		bool val = isPointInTriangle(10f, 10f, 10f, 90f, 90f, 80f, vx, vy, uvw);

		Debug.Log("isPointInTriangle UVW: " + uvw.u + ":" + uvw.v + ":" + uvw.w + ":" + val);

		float[] xs = new float[3];
		float[] ys = new float[3];

		xs[0] = 10f;
		xs[1] = 10f;
		xs[2] = 90f;

		ys[0] = 10f;
		ys[1] = 90f;
		ys[2] = 80f;

		val = pointInPolygon(3, xs, ys, vx, vy);

		Debug.Log(" pointInPolygon: " + val);
	}

}
