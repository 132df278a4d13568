/*
 * Rasterizes thick straight lines into a Texture2D with the integer Bresenham method, for the bar
 * renderer's segments. The Line overload truncates its float endpoints to ints and forwards to the
 * main routine. That routine picks the axis with the larger change, walks it one pixel at a time
 * and paints a perpendicular span of pixels at each step. Pixels that are already fully opaque are
 * left alone, so whatever opaque color was drawn first stays.
 */
using UnityEngine;

/// <summary>
/// Endpoint pair passed to drawLineOnTexture; only x and y are read.
/// </summary>
public class Line  {
	public Vector2 a, b;
}

public static class BresenhamLine {
	
	public static void drawLineOnTexture(Texture2D texture, Line line, Color color, int thick) { 
		// Casting truncates toward zero, so 2.9 becomes 2.
		drawLineOnTexture(texture, (int)line.a.x, (int)line.a.y, (int)line.b.x, (int)line.b.y, color, thick);
	}
	
	/// <summary>
	/// Bresenham line with thickness. The span width is thick divided by cos (mostly
	/// horizontal) or sin (mostly vertical) of the slope angle, at least 1. At 45 degrees, thick 2
	/// gives width 2.
	/// </summary>
	public static void drawLineOnTexture(Texture2D texture, int x1, int y1, int x2, int y2, Color color, int thick) 
	{
	        int width, y, dx, dy, dx2, dy2, error;
	 
	        dx = Mathf.Abs(x2 - x1);
	        dy = Mathf.Abs(y2 - y1);
	 
	        // Mostly horizontal, including a single point: x is walked and each column gets a
	        // vertical span.
	        if(dy <= dx)
	        {
	                if(dx == 0 && dy == 0)
	                {
	                        width = 1;
	                }
	                else
	                {
	                        double cossin = Mathf.Cos(Mathf.Atan2((float)dy, (float)dx));
	                        if(cossin != 0)
	                        {
	                                // The int cast truncates: thick 2 at slope 1/2 gives 2 /
	                                // 0.894, so width 2.
	                                width = (int)(thick / cossin);
	                        }
	                        else 
	                        {
	                                width = 1;
	                        }
	 
	                        if(width == 0)
	                        {
	                                width = 1;
	                        }
	                }
	                        // Bresenham decision term: a negative error keeps y, otherwise y moves
	                        // one row and the error drops by 2(dx - dy).
	                        error = 2 * dy - dx;
	                        dy2 = 2 * dy;
	                        dx2 = 2 * (dy - dx);
	                        // xs holds current x, current y, a direction flag and end x. It starts
	                        // from the left endpoint, so the walk always runs toward larger x.
	                        int[] xs = new int[4];
	                        if(x1 > x2)
	                        {
	                                xs[0] = x2;
	                                xs[1] = y2;
	                                xs[2] = -1;
	                                xs[3] = x1;
	                        }
	                        else
	                        {
	                                xs[0] = x1;
	                                xs[1] = y1;
	                                xs[2] = 1;
	                                xs[3] = x2;
	                        }
	                        // The span is centered on the line: width 3 at y 10 covers rows 9 to
	                        // 11, and width 2 covers rows 9 and 10.
	                        int beginy = xs[1] - width/2;
	                        int endy;
	                        for(y = beginy, endy = beginy + width; y < endy; y++)
	                        {
								if(texture.GetPixel(xs[0], y).a != 1.0f)
									texture.SetPixel(xs[0], y, color);
	                        }
	                        // True when y rises along the left-to-right walk. A swap flips the
	                        // sign, so y2 < y1 with x1 > x2 also counts as rising. With dy 0 the
	                        // else path runs, but error stays at -dx and y never changes.
	                        if((y2 - y1) * xs[2] > 0)
	                        {
	                                while(xs[0] < xs[3])
	                                {
	                                        xs[0]++;
	                                        if(error < 0)
	                                        {
	                                               error += dy2;
	                                        }
	                                        else
	                                        {
	                                                xs[1]++;
	                                                error += dx2;
	                                        }
	                                        beginy = xs[1] - (width/2);
	                                        for(y = beginy, endy = beginy + width; y < endy; y++)
	                                        {
	                                               	if(texture.GetPixel(xs[0], y).a != 1.0f)
														texture.SetPixel(xs[0], y, color);
	                                        }
	                                }
	                        }
	                        else
	                        {
	                                while(xs[0] < xs[3])
	                                {
	                                        xs[0]++;
	                                        if(error < 0)
	                                        {
	                                               error += dy2;
	                                        }
	                                        else
	                                        {
	                                                xs[1]--;
	                                                error += dx2;
	                                        }
	                                        beginy = xs[1] - (width/2);
	                                        for(y = beginy, endy = beginy + width; y < endy; y++)
	                                        {
	                                               	if(texture.GetPixel(xs[0], y).a != 1.0f)
														texture.SetPixel(xs[0], y, color);
	                                        }
	                                }
	                        }
	        }
	        else
	        {
	                // Mostly vertical: y is walked and each row gets a horizontal span, so the
	                // sine of the slope angle sets its width.
	                double cossin = Mathf.Sin(Mathf.Atan2((float)dy, (float)dx));
	                if(cossin != 0)
	                {
	                        width = (int)(thick / cossin);
	                }
	                else
	                {
	                        width = 1;
	                }
	 
	                if(width == 0)
	                {
	                        width = 1;
	                }

			error = 2 * dx - dy;
			dx2 = 2 * dx;
			dy2 = 2 * (dx - dy);
			// Same layout with the axes swapped, except that index 2 is the end y and index 3 is
			// the direction flag.
			int[] ys = new int[4];
			if(y1 > y2)
			{
				ys[0] = y2;
				ys[1] = x2;
				ys[2] = y1;
				ys[3] = -1;
			}
			else
			{
				ys[0] = y1;
				ys[1] = x1;
				ys[2] = y2;
				ys[3] = 1;
			}
			// Begins the horizontal span left of the current x, mirroring the horizontal case.
			int begin = ys[1] - width/2;
			int end;
			for(y = begin, end = begin + width; y < end; y++)
			{
				if(texture.GetPixel(y, ys[0]).a != 1.0f)
					texture.SetPixel(y, ys[0], color);
			}
			// True when x rises along the bottom-to-top walk.
			if((x2 - x1) * ys[3] > 0)
			{
				while(ys[0] < ys[2])
				{
					ys[0]++;
					if(error < 0)
					{
						error += dx2;
					}
					else
					{
						ys[1]++;
						error += dy2;
					}
					begin = ys[1] - width/2;
					for(y = begin, end = begin + width; y < end; y++)
					{
						if(texture.GetPixel(y, ys[0]).a != 1.0f)
						{
							texture.SetPixel(y, ys[0], color);
						}
					}
				}
			}
			else
			{
				while(ys[0] < ys[2])
				{
					ys[0]++;
					if(error < 0)
					{
						error += dx2;
					}
					else
					{
						ys[1]--;
						error += dy2;
					}
					begin = ys[1] - width/2;
					for(y = begin, end = begin + width; y < end; y++)
					{
						if(texture.GetPixel(y, ys[0]).a != 1.0f)
							texture.SetPixel(y, ys[0], color);
					}
				}
			}
	}
}
}
