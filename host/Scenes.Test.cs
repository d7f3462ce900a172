// The host's table for the atlas test scene.
using UnityEngine;

public static partial class World
{
	/// <summary>The atlas test: AtlasTest fills its button and movie clip from two sprite sheets.</summary>
	[Scene("AtlasTest")]
	static void AtlasTestScene()
	{
		GameObject cam = Cam();
		AtlasTest test = cam.AddComponent<AtlasTest>();
		test.button = Btn("button", null, 0, 0.5f, "buttons_g");
		test.button.atlasPath = "SpriteSheets/";
		test.mc = Clip("mc", null, "", "", 0, -0.5f);
	}
}
