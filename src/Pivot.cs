/*
 * Nine anchor positions, listed row by row from top-left to bottom-right.
 */
using UnityEngine;

public enum Pivot
{
	TOP_LEFT,
	TOP_CENTER,
	TOP_RIGHT,
	
	CENTER_LEFT,
	CENTER,
	CENTER_RIGHT,
	
	BOTTOM_LEFT,
	BOTTOM_CENTER,
	BOTTOM_RIGHT
}
