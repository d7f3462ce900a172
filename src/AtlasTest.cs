/*
 * Loads two texture atlases from the SpriteSheets/ folder when the scene starts and passes each
 * atlas's texture and animations to a button and a movie clip.
 */
using UnityEngine;
public class AtlasTest : MonoBehaviour {
	public GameObject rect = null;
	public GameObject canvas = null;
	public MovieClip mc;
	public  Button button ;
	 TextureAtlas atlas;
	Vector3 pos;
	
	
	// Use this for initialization
	void Start () {
	
		LoadAtlas();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void LoadAtlas(){
			
			atlas = new TextureAtlas("SpriteSheets/","buttons_g");
			button.init( atlas.texture,atlas.GetAnimations() );
			
			// Reuses the atlas field, which afterwards refers only to the skips atlas.
			atlas = new TextureAtlas("SpriteSheets/","skipsAtlas");
	 		mc.init(atlas.texture, atlas.GetAnimations(), 500, true);
		}
}
