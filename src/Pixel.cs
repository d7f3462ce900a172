/*
 * Converts a pixel value to a fraction of a size, 500 by default: px(250) gives 0.5.
 */
using UnityEngine;

public class Pixel  
{
	public static float size = 500;
	
	public static float px(float px_x)
	{
		return px_x / size;
	}

	public static float px(float px_x, float size)
	{
		return px_x/size;
	}
}
