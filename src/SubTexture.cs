/*
 * One atlas frame: its name, its pixel rectangle and its index in document order, set by
 * TextureAtlas during parsing.
 */
using UnityEngine;

public class SubTexture {

	public string name { get; internal set; } 
	public int x { get; internal set; } 
	public int y { get; internal set; } 
	public int w { get; internal set; } 
	public int h { get; internal set; } 
	public int frame { get; internal set; } 

	public SubTexture ()
	{
	}

	public string toString() {
		return "SubTtexture:: name:" + name + "x: " + x + "y: " + y + "w: " + w + "h: " + h;
	}
}
